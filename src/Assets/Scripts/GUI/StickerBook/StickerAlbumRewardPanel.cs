/*
 * Shows a reward resource through the base panel, plus an optional landmark picture with its plus
 * marker next to it.
 */
using BoardKings.Economy;
using BoardKings.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.StickerBook
{
    public class StickerAlbumRewardPanel : BaseStickerRewardPanel
    {
        #region Inspector Fields

        [SerializeField]
        private Image _landmarkImage;

        [SerializeField]
        private GameObject _landmark;

        [SerializeField]
        private GameObject _plusLandmark;

        #endregion

        #region Public Methods

        public void SetReward(BKResource resource)
        {
            SetReward(resource, false);
        }

        /// <summary>
        /// Both landmark objects are hidden first, so a call without a sprite leaves them off; only
        /// a non-null sprite turns them back on and assigns it.
        /// </summary>
        public void SetLandmark(Sprite sprite = null)
        {
            GameObjectUtils.SafeSetActive(_plusLandmark, false);
            GameObjectUtils.SafeSetActive(_landmark, false);

            if (sprite != null)
            {
                GameObjectUtils.SafeSetActive(_plusLandmark, true);
                GameObjectUtils.SafeSetActive(_landmark, true);
                _landmarkImage.sprite = sprite;
            }

            // A null sprite does not clear the image's old sprite, so the clear color is what
            // keeps it from showing.
            _landmarkImage.color = sprite != null ? Color.white : Color.clear;
        }

        #endregion
    }
}
