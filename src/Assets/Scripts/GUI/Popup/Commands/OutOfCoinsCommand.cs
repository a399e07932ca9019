using BoardKings.GUI.Popup.Signals;
using strange.extensions.command.impl;

namespace BoardKings.GUI.Popup.Commands
{
    /// <summary>
    /// Command that's called when we hit the out of coins failure mode.
    /// </summary>
    public class OutOfCoinsCommand : Command
    {
        [Inject]
        public ShowPopupSignal ShowPopupSignal { get; private set; }

        public override void Execute()
        {
            ShowPopupSignal.Dispatch(new ShowPopupData(PopupType.OutOfCoins, null, PopupPriorityType.Critical));
        }
    }
}
