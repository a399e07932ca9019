/*
 * Supplies the help view's page animation ids, hashed once with Animator.StringToHash and shared
 * by all instances.
 */
using UnityEngine;

namespace BoardKings.GUI.Popup
{
    public class PopupChargeHelpView : BasePopupHelpView
    {
        private static readonly int[] _pageAnimation = {
            Animator.StringToHash("Page_1"),
            Animator.StringToHash("Page_2")
        };

        protected override int[] PageAnimations
        {
            get { return _pageAnimation; }
        }
    }
}
