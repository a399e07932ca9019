/*
 * StrangeIoC signal whose dispatch carries a UIPanelType and an object argument.
 */
namespace BoardKings.Utils.GUI
{
    public class CloseUIPanelSignal : strange.extensions.signal.impl.Signal<UIPanelType, object>
    {
    }
}
