/*
 * Signal whose single payload bundles the new mayor's transform and the kind of mayor chat to
 * start, so listeners get both values together.
 */
using strange.extensions.signal.impl;
using UnityEngine;

namespace BoardKings.DependencyBunnies.Signals
{
    public class StartMayorChatSignal : Signal<StartMayorChatSignalContext>
    {   
        
    }

    public class StartMayorChatSignalContext
    {
        public Transform NewMayorTransform { get; set; }
        public MayorChatType MayorChatType { get; set; }
    }
}
