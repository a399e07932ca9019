/*
 * A view that only receives injected jail and unjail player signals; it dispatches neither itself.
 */
using BoardKings.Player.Signals;
using UnityEngine;
using strange.extensions.mediation.impl;

namespace Assets.Tests.Jonathan.ServerMock
{
    public class TestServerCaller : View
    {
        [Inject]
        public JailPlayerSignal JailPlayerSignal { get; set; }

        [Inject]
        public UnJailPlayerSignal UnJailPlayerSignal { get; set; }
    }
}
