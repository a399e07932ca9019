/*
 * View type for the credits popup; PopupCreditsMediator receives it by injection.
 */
using UnityEngine.UI;

namespace BoardKings.GUI.Popup
{
    public class PopupCreditsView : PopupView
    {
    }
}
