/*
 * Supplies four page animation hashes to the base help view and sets one shared building sprite on
 * every building image.
 */
using BoardKings.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.Popup
{
    public class PopupLandmarksHelpView : BasePopupHelpView
    {
        /// <summary>
        /// Array order fixes page order, so index 0 plays Page_1.
        /// </summary>
        private static readonly int[] _pageAnimation =
        {
            Animator.StringToHash("Page_1"),
            Animator.StringToHash("Page_2"),
            Animator.StringToHash("Page_3"),
            Animator.StringToHash("Page_4")
        };

        [SerializeField]
        private Image[] _buildingImages;

        protected override int[] PageAnimations => _pageAnimation;

        public void SetBuildingImage(Sprite sprite)
        {
            foreach (var image in _buildingImages)
            {
                image.sprite = sprite;
            }
        }
    }
}
