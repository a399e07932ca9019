/*
 * StrangeIoC signal whose dispatch carries only a UIPanelType.
 */
namespace BoardKings.Utils.GUI
{
    public class DestroyUIPanelSignal : strange.extensions.signal.impl.Signal<UIPanelType>
    {
    }
}
