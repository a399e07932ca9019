/*
 * Signal carrying the mayor bunny's world position when its SpeechIdle animation starts.
 */
using strange.extensions.signal.impl;
using UnityEngine;

namespace BoardKings.DependencyBunnies.Signals
{
    public class MayorSpeechStartedSignal : Signal<Vector3>
    {   
        
    }
}
