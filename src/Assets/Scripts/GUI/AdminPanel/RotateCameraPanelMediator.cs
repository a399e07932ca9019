/*
 * Cycles the game camera through four fixed grid positions each time the admin panel's toggle is
 * clicked, always aiming at the grid's centre cell. The view's signal drives
 * OnAdminToggleCameraViewSignal. It picks the next cached position, keeps the current camera
 * height, blocks user input and asks the camera service to move. A one-shot listener re-enables
 * input when the move finishes.
 */
using BoardKings.GameCamera;
using BoardKings.GameCamera.Data;
using BoardKings.Grid;
using MideRel.Extensions;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace BoardKings.GUI.AdminPanel
{
    public class RotateCameraPanelMediator : Mediator
    {
        /// <summary>
        /// Index into _viewPositions of the position last moved to; it runs 0, 1, 2, 3 and then
        /// back to 0.
        /// </summary>
        private int _viewState;
        /// <summary>
        /// Filled on first use by GetViewPositions and reused afterwards.
        /// </summary>
        private GridCellData[] _viewPositions;

        [Inject] public IGameCameraService GameCameraService { get; private set; }
        [Inject] public IGridModel GridModel { get; private set; }
        [Inject] public RotateCameraPanelView MediateRotateCameraPanelView { get; private set; }

        private GridCellData[] GetViewPositions()
        {
            if (_viewPositions.IsNullOrEmpty())
            {
                _viewPositions = GenerateViewPosition();
            }

            return _viewPositions;
        }

        private GridCellData[] GenerateViewPosition()
        {
            // The order is (Rows, Columns), (Rows, 0), (0, 0), (0, Columns), so each toggle
            // changes only one coordinate and the camera steps round the four row/column extremes
            // instead of jumping diagonally.
            return new[]
            {
                GridModel.GetGridCell(GridModel.Data.Rows, GridModel.Data.Columns),
                GridModel.GetGridCell(GridModel.Data.Rows, 0),
                GridModel.GetGridCell(0, 0),
                GridModel.GetGridCell(0, GridModel.Data.Columns)
            };
        }

        private GridCellData GetNextCameraPosition()
        {
            // The first call finds the cache empty and starts at 0, and GetViewPositions then
            // fills the cache. Later calls advance and wrap, e.g. state 3 gives (3+1)%4 = 0.
            _viewState = _viewPositions.IsNullOrEmpty() ? 0 : (_viewState += 1) % _viewPositions.Length;
            return GetViewPositions()[_viewState];
        }

        private void OnAdminToggleCameraViewSignal()
        {
            var newCameraPosition = GetNextCameraPosition();
            var centerOfMap = GridModel.GetGridCell(GridModel.GridCenter);
            // Only x and z come from the target cell; y is the camera's current height, so the
            // move stays level.
            var data = new MoveCameraData
            {
                WorldPosition =
                    new Vector3(newCameraPosition.WorldPosition.x, MediateRotateCameraPanelView.GetCameraPosition().y,
                        newCameraPosition.WorldPosition.z),
                LookAt = centerOfMap.WorldPosition
            };

            GameCameraService.SetUserInteractionEnabled.Dispatch(false);
            // Registered before the move is dispatched so that a move finishing immediately still
            // re-enables input; AddOnce drops the listener after one call.
            GameCameraService.MoveCameraFinished.AddOnce(OnCameraMoveFinished);
            GameCameraService.MoveCameraToPosition.Dispatch(data);
        }

        private void OnCameraMoveFinished()
        {
            GameCameraService.SetUserInteractionEnabled.Dispatch(true);
        }

        public override void OnRegister()
        {
            MediateRotateCameraPanelView.AdminToggleCameraViewSignal.AddListener(OnAdminToggleCameraViewSignal);
        }


        public override void OnRemove()
        {
            MediateRotateCameraPanelView.AdminToggleCameraViewSignal.RemoveListener(OnAdminToggleCameraViewSignal);
        }
    }
}
