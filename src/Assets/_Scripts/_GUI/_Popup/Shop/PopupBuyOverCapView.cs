/*
 * View for the buy-over-cap popup, with no members beyond those of PopupView.
 */
using BoardKings;
using BoardKings.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.Popup
{
    public class PopupBuyOverCapView : PopupView
    {
        public PopupBuyOverCapView()
        {
        }
    }
}
