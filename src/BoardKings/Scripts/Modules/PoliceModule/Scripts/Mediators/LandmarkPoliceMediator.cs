/*
 * Forwards a police deployment reported by the landmark view to the rest of the game as a
 * police-arrived-at-tile signal, carrying the landmark's tile index. Subscribing happens on
 * register and unsubscribing on remove.
 */
using BoardKings.Police.Signals;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace BoardKings.Police
{
    public class LandmarkPoliceMediator : Mediator
    {
        [Inject]
        public LandmarkPoliceView MediatedLandmarkPoliceView { get; set; }

        [Inject]
        public PoliceArrivedToTileSignal PoliceArrivedToTileSignal { get; private set; }

        public override void OnRegister()
        {
            MediatedLandmarkPoliceView.OnPoliceDeployed += OnPoliceDeployed;
        }

        /// <summary>
        /// Unsubscribing here stops the view's event from still calling this mediator after it has
        /// been removed.
        /// </summary>
        public override void OnRemove()
        {
            MediatedLandmarkPoliceView.OnPoliceDeployed -= OnPoliceDeployed;
        }

        private void OnPoliceDeployed(int landmarkTileIndex)
        {
            PoliceArrivedToTileSignal.Dispatch(landmarkTileIndex);
        }
    }
}
