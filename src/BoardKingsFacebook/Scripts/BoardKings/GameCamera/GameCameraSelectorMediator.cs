/*
 * On registration, swaps in the max camera only when the injected feature flags model has
 * MaxCamera set; otherwise the scene camera stays in place.
 */
using UnityEngine;
using strange.extensions.mediation.impl;
using BoardKings.MaxCamera;
using BoardKings.Game.FeatureFlags;

namespace BoardKings.GameCamera
{
    public class GameCameraSelectorMediator : Mediator
    {
        [Inject]
        public IFeatureFlagsModel FeatureFlagsModel { get; private set; }

        [Inject]
        public GameCameraSelectorView gameCameraSelectorView { get; private set; }

        public override void OnRegister()
        {
            if (FeatureFlagsModel.MaxCamera)
                gameCameraSelectorView.EnableMaxCamera();
        }
    }
}
