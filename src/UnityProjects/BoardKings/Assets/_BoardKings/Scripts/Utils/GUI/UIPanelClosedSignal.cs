/*
 * Two signals carrying a UIPanelType, for a panel closing and a panel opening.
 */
using BoardKings.GUI;
using strange.extensions.signal.impl;

namespace BoardKings.Utils.GUI
{
    public class UIPanelClosedSignal : Signal<UIPanelType> 
    {
    }
    
    public class UIPanelOpenedSignal : Signal<UIPanelType> 
    {
    }
}
