/*
 * Mediator that injects the game camera service and the RootCamera view, then passes the service
 * to the view at PostConstruct so LateUpdate can dispatch camera updates.
 */
using UnityEngine;
using strange.extensions.mediation.impl;
using BoardKings.Utils;
using BoardKings.Board;

namespace BoardKings.GameCamera
{
    public class RootCameraMediator : Mediator
    {
        [Inject]
        public IGameCameraService GameCameraService 
        { 
            get; 
            private set; 
        }

        [Inject]
        public RootCamera MediatedView 
        { 
            get; 
            private set; 
        }

        [PostConstruct]
        public void PostConstruct()
        {
            this.MediatedView.Initialize(GameCameraService);
        }
    }
}
