/*
 * Popup view for the Twitter share popup, adding nothing to PopupView.
 */
using BoardKings.GUI.Popup;
using UnityEngine;

namespace BoardKings.Twitter.Popup
{
    public class TwitterPopupView : PopupView
    {

    }
}
