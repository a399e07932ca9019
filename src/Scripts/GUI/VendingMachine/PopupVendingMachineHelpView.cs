/*
 * Gives the shared help popup view four page animations and scales the popup to the screen.
 */
using BoardKings.GUI.Popup;
using UnityEngine;
using UnityEngine.UI;
using Utils.GUI;

namespace BoardKings.GUI.VendingMachine
{
    public class PopupVendingMachineHelpView : BasePopupHelpView, IScreenUIAdjustable
    {
        /// <summary>
        /// Animator hashes for the states Page_1 to Page_4, computed once and shared by every
        /// instance.
        /// </summary>
        private static readonly int[] _pageAnimations = new int[]
        {
            Animator.StringToHash("Page_1"),
            Animator.StringToHash("Page_2"),
            Animator.StringToHash("Page_3"), 
            Animator.StringToHash("Page_4")
        };

        protected override int[] PageAnimations
        {
            get { return _pageAnimations; }
        }
        
        #region Unity exposed properties

        [SerializeField]
        private RectTransform _popupRectTransform = null;

        #endregion

        #region IScreenUIAdjustable

        public void AdjustUIToScreenSize(ICanvasScreenManager canvasScreenManager)
        {
            // The uniform scale is the inverse of the golden aspect ratio; a ratio of 1.25 gives
            // 0.8.
            float popUpScale = 1.0f / canvasScreenManager.GoldenAspectRatio;

            _popupRectTransform.localScale = new Vector3(popUpScale, popUpScale, popUpScale);
        }

        #endregion
    }
}
