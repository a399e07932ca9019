/*
 * Opens the gatcha each time G is released by dispatching the show signal with the Land value as
 * its opening source type.
 */
using BoardKings.Gatcha;
using BoardKings.Gatcha.Signals;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace BoardKings.Tests.Simon
{
    public class TestGatcha : View
    {
        [Inject]
        public ShowGatchaSignal ShowGatchaSignal { get; private set; }

        public void Update()
        {
            if (Input.GetKeyUp(KeyCode.G))
            {
                ShowGatchaSignal.Dispatch(OpenVendingMachineSourceType.Land);
            }

        }
    }
}
