/*
 * Plays a tile's building animation when a player steps. On each PlayerSteppedSignal whose
 * building type matches the view's, the last step plays the land animation and any other step
 * plays the pass-by animation. Only the player's own board animates, and while the tutorial flag
 * is on, level-0 buildings are skipped. The listener is added in OnRegister and removed in
 * OnRemove.
 */
using BoardKings.Building;
using BoardKings.Board;
using BoardKings.Core;
using BoardKings.Game.FeatureFlags;
using BoardKings.Path;
using BoardKings.Player;
using BoardKings.Player.Signals;
using MideRel.Logs;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace BoardKings.Path
{
    public class TileAnimationMediator : Mediator
    {
        [Inject]
        public TileAnimationView MediatedTileAnimationView { get; set; }

        [Inject]
        public PlayerSteppedSignal PlayerSteppedSignal { get; set; }

        [Inject]
        public IBoardModel BoardModel { get; set; }

        [Inject]
        public IFeatureFlagsModel FeatureFlagsModel { get; private set; }

        public override void OnRegister()
        {
            PlayerSteppedSignal.AddListener(OnPlayerStepped);
        }

        public override void OnRemove()
        {
            PlayerSteppedSignal.RemoveListener(OnPlayerStepped);
        }

        /// <summary>
        /// The match is by building type only, so every mediated view of that type reacts; the path
        /// index is used just to look up the building's level.
        /// </summary>
        private void OnPlayerStepped(PlayerStepMoveData stepData)
        {
            var mediatedBuildingType  = MediatedTileAnimationView.BuildingType;
            if (stepData.BuildingType == mediatedBuildingType && BoardModel.IsOwnBoard )
            {
                var buildingTileData = BoardModel.GetAttachedBuilding(stepData.PathTileIndex);

                if (FeatureFlagsModel.TutorialFeature && buildingTileData.BuildingData.Level == 0)
                {
                    return;
                }

                if(stepData.IsLastStep)
                {
                    MediatedTileAnimationView.PlayLandAnimation();
                }
                else
                {
                    MediatedTileAnimationView.PlayPassbyAnimation();
                }

            }
        }
    }

}
