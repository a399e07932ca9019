/*
 * A popup view with no members of its own; its mediator configures it.
 */
using BoardKings.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.Popup
{
    public class PopupConfirmView : PopupView
    {
    }
}
