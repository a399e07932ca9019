/*
 * Adds nothing to PopupView; its mediator configures the buttons and text.
 */
using UnityEngine;

namespace BoardKings.GUI.Popup
{
    public class PopupLandmarksComingSoonView : PopupView
    {
    }
}
