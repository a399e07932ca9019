/*
 * Draws one tier row of the challenge info popup. Initialize colours it from the bundle's
 * challenge configuration, shows the tier score and medal, sets the item count to the tier's prize
 * count and toggles the highlight for the current player's tier. InitializeItem then fills the
 * prize at each index. Sticker packs use the tier's sticker visual data; other valuables show a
 * formatted amount with an icon from the serialized icon map.
 */
using System;
using System.Collections.Generic;
using BoardKings.GUI.Trial.Challenge.Configuration;
using BoardKings.PlayerTrial.Data;
using BoardKings.Scriptables;
using BoardKings.Tournament.Data;
using BoardKings.Utils;
using BoardKings.Utils.GUI;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.Challenge
{
    public class DynamicChallengeTierView : AdvancedHorizontalLayout<TierReward>
    {
        /// <summary>
        /// Inspector pair linking a valuable type to its icon; GetResourceIcon uses the first entry
        /// found for a type.
        /// </summary>
        [Serializable]
        private class ResourceIconMap
        {
            public GiftingValuablesType ResourceType;
            public Sprite Icon;
        }

        [SerializeField] private Image _medalIconImage;
        [SerializeField] private Text _scoreText;
        [SerializeField] private Image _scoreIconImage;
        [SerializeField] private Image _backgroundImage;
        [SerializeField] private Image _selectionBackgroundImage;
        [SerializeField] private Image _tierScoreBackgroundImage;
        [SerializeField] private Image _selectionScoreBackgroundImage;
        [SerializeField] private Image _selectionArrowImage;
        [SerializeField] private GameObject _selectionBackground;
        [SerializeField] private ResourceIconMap[] _resourceIconMap;

        private ChallengeTierInfo _tierInfo;
        private SinglePlayerChallengeConfiguration _visualConfig;
        private Vector2 _maxRewardSize;

        public void Initialize(ScriptableTournamentBundle challengeBundle, ChallengeTierInfo tierInfo)
        {
            _tierInfo = tierInfo;
            _visualConfig = challengeBundle.SinglePlayerChallengeConfiguration;

            _scoreIconImage.sprite = challengeBundle.CollectibleSprite;
            _backgroundImage.color = _visualConfig.TierBackgroundBaseColor;
            _tierScoreBackgroundImage.color = _visualConfig.TierScoreBackgroundColor;
            _scoreText.text = tierInfo.TierScore;
            _scoreText.color = _visualConfig.TierTextColor;
            _selectionArrowImage.color = _visualConfig.SelectedTierBGBaseColor;
            _selectionBackgroundImage.color = _visualConfig.SelectedTierBGBaseColor;
            _selectionScoreBackgroundImage.color = _visualConfig.SelectedTierScoreBGColor;

            // The medal is chosen by tier number; without a match the sprite is cleared, so a
            // reused row does not keep an earlier tier's medal.
            ChallengeMedalConfiguration medalData = GetTierData(_visualConfig.TierMedalsConfigurations, tierInfo.TierNumber);

            if (medalData != null)
            {
                _medalIconImage.sprite = medalData.TierMedal;
                _medalIconImage.SetNativeSize();
            }
            else
            {
                _medalIconImage.sprite = null;
            }

            // Set before Setup so that the row size is ready when InitializeItem passes it to each
            // item.
            _maxRewardSize = new Vector2(_rowMaxWidth, _rowHeight);
            Setup(tierInfo.Prizes.Count);
            // Selection is reapplied on every Initialize, clearing a highlight left from this
            // row's earlier use.
            SelectDeselect(tierInfo.IsCurrentPlayerTier);
        }

        public void SelectDeselect(bool select)
        {
            _selectionBackground.SafeSetActive(select);
        }

        protected override void InitializeItem(TierReward itemInstance, int index)
        {
            // index follows the order of tierInfo.Prizes.
            ValuableGift<GiftingValuablesType> prize = _tierInfo.Prizes[index];

            if (prize.Valuable == GiftingValuablesType.StickerPack)
            {
                itemInstance.SetupStickers(_tierInfo.StickerRewardVisualData);
                return;
            }

            string amount = StringFormattingUtils.GetCommaShortFormatCash(prize.Amount, 9999, 3);

            // A valuable type missing from the icon map gets a null icon.
            itemInstance.SetupResource(amount, GetResourceIcon(prize.Valuable), _maxRewardSize, _visualConfig.TierTextColor);
        }

        private Sprite GetResourceIcon(GiftingValuablesType giftType)
        {
            for (int i = 0; i < _resourceIconMap.Length; i++)
            {
                ResourceIconMap iconData = _resourceIconMap[i];
                if (iconData.ResourceType == giftType)
                {
                    return iconData.Icon;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first configuration whose Tier equals tierNumber, or null if none does.
        /// </summary>
        private ChallengeMedalConfiguration GetTierData(List<ChallengeMedalConfiguration> tierMedalsConfigurations, int tierNumber)
        {
            for (int i = 0; i < tierMedalsConfigurations.Count; i++)
            {
                ChallengeMedalConfiguration medalData = tierMedalsConfigurations[i];
                if (medalData.Tier == tierNumber)
                {
                    return medalData;
                }
            }
            return null;
        }
    }
}
