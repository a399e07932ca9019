/*
 * Represents one cell of the scratch grid. InitImage places and sizes the cell under its parent
 * and gives it the unscratched look. Callers lower Value while scratching, and UpdateColor
 * switches once to the revealed look when Value drops below 0.2. Reset restores the unscratched
 * state, and ShowRewardAnim flies the gift image to a target point and returns a promise.
 */
using System;
using BoardKings.PlayerTrial.Data;
using BoardKings.Stickerbook.Minigames;
using BoardKings.Utils;
using RSG;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace BoardKings.StickerSystem
{
    public class StickerMinigameCellElement : MonoBehaviour
    {
        [SerializeField] private Image _backImage;
        [SerializeField] private Image _backInnerImage;
        [SerializeField] private Image _backPatternImage;
        [SerializeField] private Image _giftImage;
        [SerializeField] private Text _giftText;
        [SerializeField] private Shadow _giftShadow;
        [SerializeField] private LuckyStickerCellInfo _luckyStickerCellInfo;
        [SerializeField] private AnimationCurve _tweenEaseCurve;

        /// <summary>
        /// Marks that the revealed look has been applied; it stops UpdateColor from applying it
        /// twice.
        /// </summary>
        public bool IsScretched { get; set; }
        public Vector2 Position { get; private set; }
        /// <summary>
        /// Starts at 1, which means fully covered, in both InitImage and Reset.
        /// </summary>
        public float Value { get; set; }

        public GiftingValuablesType Type { get; set; }

        public void InitImage(
            string cellName, Vector2 position, Transform parent, float width, float height,
            LuckyStickerCellInfo luckyStickerCellInfo)
        {
            gameObject.name = cellName;
            Value = 1;
            Position = position;
            IsScretched = false;

            RectTransform rectTransform = gameObject.GetComponent<RectTransform>();
            transform.SetParent(parent);
            rectTransform.localScale = Vector3.one;
            rectTransform.anchoredPosition3D = new Vector3(Position.x, Position.y, 0f);
            rectTransform.SetSizeWithCurrentAnchors(
                RectTransform.Axis.Horizontal, width);
            rectTransform.SetSizeWithCurrentAnchors(
                RectTransform.Axis.Vertical, height);

            // With a null info the serialized _luckyStickerCellInfo and the prefab's colours are
            // kept.
            if (luckyStickerCellInfo != null)
            {
                _luckyStickerCellInfo = luckyStickerCellInfo;
                _backImage.color = _luckyStickerCellInfo.BackOffColor;
                _giftImage.sprite = _luckyStickerCellInfo.CellOffSprite;
                _backInnerImage.color = _luckyStickerCellInfo.InnerBackOffColor;
                _backPatternImage.color = _luckyStickerCellInfo.BackPatternOffColor;
                _giftText.color = _luckyStickerCellInfo.TextOffColor;
                _giftText.text = _luckyStickerCellInfo.GiftName;
                _giftShadow.effectColor = _luckyStickerCellInfo.TextOffShadowColor;
            }
        }

        /// <summary>
        /// Needs _luckyStickerCellInfo to be set, from the inspector or InitImage, because it is
        /// read without a null check.
        /// </summary>
        public void UpdateColor()
        {
            // Example: Value 0.15 on an unscratched cell reveals it, and the flag set on the next
            // line keeps later calls at 0.1 from repeating the punch.
            if (!IsScretched && Value < 0.2f)
            {
                IsScretched = true;
                _backImage.color = _luckyStickerCellInfo.BackColor;
                _giftImage.sprite = _luckyStickerCellInfo.CellSprite;
                _backInnerImage.color = _luckyStickerCellInfo.InnerBackColor;
                _backPatternImage.color = _luckyStickerCellInfo.BackPatternColor;
                _giftText.color = _luckyStickerCellInfo.TextColor;
                _giftShadow.effectColor = _luckyStickerCellInfo.TextShadowColor;
                // Punches the scale by (0.2, 0.25) for 0.4 s with 10 vibrations and 0.7 elasticity
                // as feedback on the reveal.
                _giftImage.transform.DOPunchScale(new Vector3(.2f, .25f), .4f, 10, .7f);
            }
        }

        public void Reset()
        {
            IsScretched = false;
            Value = 1f;
            
            if (_luckyStickerCellInfo != null)
            {
                _backImage.color = _luckyStickerCellInfo.BackOffColor;
                _backInnerImage.color = _luckyStickerCellInfo.InnerBackOffColor;
                _backPatternImage.color = _luckyStickerCellInfo.BackPatternOffColor;
                _giftImage.sprite = _luckyStickerCellInfo.CellOffSprite;
                _giftText.color = _luckyStickerCellInfo.TextOffColor;
                _giftText.text = _luckyStickerCellInfo.GiftName;
                _giftShadow.effectColor = _luckyStickerCellInfo.TextOffShadowColor;
            }
        }

        public IPromise ShowRewardAnim(Transform parent, Vector3 position)
        {
            Promise promise = new Promise();

            RectTransform giftTr = _giftImage.rectTransform;

            // Returns an already resolved promise when there is no rect transform, so callers can
            // still chain on the result.
            if (giftTr == null)
            {
                return Promise.Resolved();
            }

            // Keeps the world position when reparenting, so the image flies from where it was
            // instead of jumping.
            giftTr.SetParent(parent, true);
            // Y follows the custom curve while X moves linearly over the same 0.5 s, which bends
            // the path.
            giftTr.DOLocalMoveY(position.y, .5f).SetEase(_tweenEaseCurve);
            giftTr.DOLocalMoveX(position.x, .5f);
            // The promise resolves when the 0.4 s scale finishes, before the 0.5 s moves end, and
            // the image then shrinks to nothing over 0.2 s.
            giftTr.DOScale(1f, .4f).onComplete = () =>
            {
                promise.Resolve();
                giftTr.DOScale(0f, .2f);
            };

            return promise;
        }
    }
}
