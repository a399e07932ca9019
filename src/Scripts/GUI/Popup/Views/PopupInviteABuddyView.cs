/*
 * Adds nothing to PopupView; its mediator supplies all behaviour.
 */
using UnityEngine;

namespace BoardKings.GUI.Popup
{
    public class PopupInviteABuddyView : PopupView
    {
    }
}
