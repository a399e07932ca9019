/*
 * Abstract base for help popup mediators; adds nothing to BasePopupMediator.
 */
using BoardKings.Analytics;
using BoardKings.Logs;

namespace BoardKings.GUI.Popup
{
	public abstract class BasePopupHelpMediator : BasePopupMediator
    {
    }
}
