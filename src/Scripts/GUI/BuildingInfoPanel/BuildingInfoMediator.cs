/*
 * Connects back-panel input to the building-info popups. A long press raycasts into the scene and,
 * when it hits part of a building tile, looks up that building's data and opens a popup above it.
 * Each pointer down closes any open popups. Every camera position update re-projects the open
 * popup so it follows the building on screen.
 */
using BoardKings.Board;
using BoardKings.Building;
using BoardKings.GameCamera;
using BoardKings.GUI.Signals;
using MideRel.Extensions;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace BoardKings.GUI.BuildingInfoPanel
{
    public class BuildingInfoMediator : Mediator
    {
        [Inject] public IBoardModel BoardModel { get; set; }
        [Inject] public IGameCameraService GameCameraService { get; private set; }
        [Inject] public BackPanelLongPressSignal BackPanelLongPressSignal { get; set; }
        [Inject] public BackPanelViewPointerDownSignal BackPanelViewPointerDownSignal { get; set; }
        [Inject] public BuildingInfoView MediatedBuildingInfoView { get; set; }

        public override void OnRegister()
        {
            base.OnRegister();

            BackPanelLongPressSignal.AddListener(CheckForBuildingHit);
            GameCameraService.CameraPositionUpdated.AddListener(SyncViewPositions);
            // BackPanelView dispatches pointer down at once and long press only after its
            // threshold, so a new long press closes the old popups before opening its own.
            BackPanelViewPointerDownSignal.AddListener(ClosePanels);
        }

        private void CheckForBuildingHit(Vector2 pressScreenPos)
        {
            var ray = Camera.main.ScreenPointToRay(pressScreenPos);

            // Unlike BackPanelView's world raycast, this one has no layer mask or distance limit.
            if(Physics.Raycast(ray, out var hit))
            {
                // The hit collider may sit on a child of the tile, so the search walks up through
                // the parents.
                var tileView = hit.transform.GetComponentInParents<BuildingTileView>();
                if (tileView != null)
                {
                    var tileData = BoardModel.GetBuildingById(tileView.BuildingTileIndex);
                    MediatedBuildingInfoView.ShowBuildingInfo(tileData, tileView.LocalOccupyTop.position);
                }
            }
        }

        private void SyncViewPositions()
        {
            MediatedBuildingInfoView.SyncBuildingInfoPositions();
        }

        private void ClosePanels()
        {
            MediatedBuildingInfoView.ClosePanels();
        }

        public override void OnRemove()
        {
            BackPanelLongPressSignal.RemoveListener(CheckForBuildingHit);
            GameCameraService.CameraPositionUpdated.RemoveListener(SyncViewPositions);
            BackPanelViewPointerDownSignal.RemoveListener(ClosePanels);
            // base.OnRemove runs last, mirroring OnRegister, where the base call runs first.
            base.OnRemove();
        }
    }
}
