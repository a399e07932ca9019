/*
 * Builds a reward summary row. Items for keys (shown in the coins slot), gems, rolls, a sticker
 * pack and a landmark each appear only when present. Plus signs appear only between visible items.
 * The horizontal layout is then rebuilt once and switched off again.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections;
using System.Collections.Generic;

using BoardKings.Economy;
using BoardKings.Landmarks.Data;
using BoardKings.Utils;

namespace BoardKings.GUI.MissionQuest
{
    public class MissionQuestRewardPanelController : MonoBehaviour
    {
        [SerializeField] private HorizontalLayoutGroup _layoutGroup;
        [SerializeField] private RectTransform _rectTransform;

        [Space]
        [SerializeField] private GameObject _coinsObject;
        [SerializeField] private Text _coinsText;

        [Space]
        [SerializeField] private GameObject _gemsObject;
        [SerializeField] private Text _gemsText;

        [Space]
        [SerializeField] private GameObject _rollsObject;
        [SerializeField] private Text _rollsText;

        [Space]
        [SerializeField] private GameObject _landmarkObject;

        [Space]
        [SerializeField] private StickerPackUIReward _stickerPackReward;

        /// <summary>
        /// SetReward uses indices 0 to 3, so at least four pluses are needed.
        /// </summary>
        [Tooltip(@"Number of pluses is Resources - 1, located between the resources in the hierarchy.")]
        [SerializeField] private Image[] _pluses; 

        public Sprite GetStickerIcon
        {
            get
            {
                // Returns null while the sticker pack item is hidden.
                return _stickerPackReward.gameObject.activeSelf ? _stickerPackReward.GetCurrentIconSprite() : null;
            }
        }

        public void SetStickerPackStyle(StickerPackBadgeVisualData stickerPackData)
        {
            _stickerPackReward.Initialize(stickerPackData);
        }

        /// <summary>
        /// Plus i is shown only when item i+1 is visible and at least one earlier item is visible;
        /// baseResult accumulates the earlier visibility. For example, keys 0, gems 5 and rolls 2
        /// hide plus 0, because nothing precedes gems, and show plus 1.
        /// </summary>
        public void SetReward(RewardPanelVisualData resource, Color rewardsPlusColor)
        {
            var prevColor = rewardsPlusColor;

            var keys = SetActiveResourceItem(_coinsObject, _coinsText, resource.Resources.Keys);
            var baseResult = keys;
            var gemsActive = SetActiveResourceItem(_gemsObject, _gemsText, resource.Resources.PremiumCurrency);
            SetActivePlus(baseResult && gemsActive, 0, prevColor);
            baseResult |= gemsActive;
            var rollsResult = SetActiveResourceItem(_rollsObject, _rollsText, resource.Resources.Energy);
            SetActivePlus(baseResult && rollsResult, 1, prevColor);
            baseResult |= rollsResult;
            var stickerPackActive = SetActiveStickerItem(_stickerPackReward.gameObject, resource.StickerPack);
            SetActivePlus(baseResult && stickerPackActive, 2, prevColor);
            baseResult |= stickerPackActive;
            var landmarkActive = SetActiveLandmarkItem(_landmarkObject, resource.Landmark);
            SetActivePlus(baseResult && landmarkActive, 3, prevColor);

            StartCoroutine(RebuildLayout());
        }

        public void ShowHideUI(bool enabled)
        {
            _rectTransform.parent.gameObject.SafeSetActive(enabled);
        }

        /// <summary>
        /// A shown plus also takes the given color; a hidden one keeps its old color.
        /// </summary>
        private void SetActivePlus(bool isActive, int index, Color color)
        {
            if (isActive)
            {
                _pluses[index].gameObject.SetActive(true);
                _pluses[index].color = color;
            }
            else
            {
                _pluses[index].gameObject.SetActive(false);
            }
        }

        private bool SetActiveLandmarkItem(GameObject item, LandmarkData landmarkData)
        {
            var result = landmarkData != null;
            item.SetActive(result);

            return result;
        }
        
        private bool SetActiveStickerItem(GameObject item, StickerPackUIVisualData? stickerPack)
        {
            var result = stickerPack.HasValue;
            item.SetActive(result);

            return result;
        }

        /// <summary>
        /// Zero or negative amounts hide the item and leave its label text unchanged.
        /// </summary>
        private bool SetActiveResourceItem(GameObject item, Text amountLabel, long amount)
        {
            var result = amount > 0;
            if (result)
            {
                amountLabel.text = StringFormattingUtils.GetCommaShortFormatCash(amount, 9999, 3);
            }
            
            item.SetActive(result);

            return result;
        }
        
        /// <summary>
        /// The layout group is enabled only for one forced rebuild. After the frame ends it is
        /// disabled, so the children keep the computed positions. Nothing happens without a layout
        /// group.
        /// </summary>
        private IEnumerator RebuildLayout()
        {
            if (_layoutGroup != null)
            {
                _layoutGroup.enabled = true;
                LayoutRebuilder.ForceRebuildLayoutImmediate(this._rectTransform);

                yield return new WaitForEndOfFrame();
                _layoutGroup.enabled = false;
            }
        }
    }
}
