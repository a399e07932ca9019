/*
 * Popup context carrying a platformer bundle and an acknowledgement callback.
 */
using BoardKings.Platformer;
using System;

namespace BoardKings.GUI
{
    public class DynamicTransitionContext
    {
        public PlatformerBundle Bundle; 

        public Action OnAcknowlegedAction;
    }
}
