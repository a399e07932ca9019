/*
 * Supplies the injected GameCameraView as the view the base camera mediator works with, through
 * the MediatedGameCameraView override.
 */
using UnityEngine;
using strange.extensions.mediation.impl;
using BoardKings.MaxCamera;

namespace BoardKings.GameCamera
{
    public class GameCameraMediator : BaseGameCameraMediator
    {
        [Inject]
        public GameCameraView GameCameraView { get; private set; }

        protected override IGameCameraView MediatedGameCameraView { get { return GameCameraView; } }
    }
}
