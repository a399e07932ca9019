/*
 * Moves the game camera to the configured anchor of one district on the current board. As a
 * StrangeIoC command, Execute starts an asynchronous load of the board's layout asset and calls
 * Retain so the command stays alive. ZoomToLayoutDistrict then runs when the load resolves. It
 * reads the district's camera anchor, dispatches a camera move and calls Release, or calls Fail
 * and Release when no usable anchor exists.
 */
using BoardKings.Board;
using BoardKings.Board.Services;
using BoardKings.GameCamera;
using BoardKings.GameCamera.Data;
using BoardKings.Layouts.Definitions;
using BoardKings.MissionPanel.Signals;
using BoardKings.Path.Data;
using MideRel.Extensions;
using strange.extensions.command.impl;
using UnityEngine;

namespace BoardKings.MissionPanel.Commands
{
    public class ShowDistrictAreaCommand : Command
    {
        [Inject]
        public IGameCameraService GameCameraService { get; private set; }

        [Inject]
        public ILayoutProvider LayoutProvider { get; private set; }

        [Inject]
        public IBoardModel BoardModel { get; private set; }

        [Inject]
        public ShowDistrictAreaSignal ShowDistrictAreaSignal { get; private set; }

        private DistrictType _districtType;

        /// <summary>
        /// The district is given when the command is constructed and read once the layout has
        /// loaded.
        /// </summary>
        public ShowDistrictAreaCommand(DistrictType districtType)
        {
            _districtType = districtType;
        }

        public override void Execute()
        {
            LayoutProvider.GetAsset(BoardModel.LayoutId)
                .Then((SO_LayoutConnections layout) => 
                {
                    ZoomToLayoutDistrict(layout.Layout.Anchors.DistrictsCameras, _districtType);
                });
            
            // Runs right after the load starts, before the promise resolves, and keeps the command
            // alive until ZoomToLayoutDistrict calls Release.
            Retain();
        }

        private void ZoomToLayoutDistrict(DistrictsCamerasDefinitions districtsCamerasDefinitions, DistrictType districtType)
        {
            var cameraAnchor = GetLayoutCameraAnchorForDistrict(districtsCamerasDefinitions, districtType);
            // A district without an anchor, or an anchor whose camera point is null, fails the
            // command; Release is still needed to end the retained command.
            if (cameraAnchor == null || cameraAnchor.CameraPoint.IsNull())
            {
                Fail();
                Release();
                return;
            }
            
            // The look-at target is one unit along the anchor's forward direction from its
            // position, and the camera is released when the move finishes.
            var moveCameraData = new MoveCameraData()
            {
                WorldPosition = cameraAnchor.CameraPoint.position,
                LookAt = cameraAnchor.CameraPoint.position + cameraAnchor.CameraPoint.forward,
                Rotation = cameraAnchor.CameraPoint.rotation,
                ReleaseCameraOnFinish = true
            };
            GameCameraService.MoveCameraToPosition.Dispatch(moveCameraData);
            Release();
        }

        /// <summary>
        /// Only Piggy, Police, TownHall and Train are mapped; any other district returns null,
        /// which makes the command fail.
        /// </summary>
        private CameraDefinition GetLayoutCameraAnchorForDistrict(DistrictsCamerasDefinitions districtsCamerasDefinitions, DistrictType districtType)
        {
            switch (districtType)
            {
                case DistrictType.Piggy:
                    return districtsCamerasDefinitions.Piggy;
                case DistrictType.Police:
                    return districtsCamerasDefinitions.Police;
                case DistrictType.TownHall:
                    return districtsCamerasDefinitions.TownHall;
                case DistrictType.Train:
                    return districtsCamerasDefinitions.Train;
            }
            
            return null;
        }
    }
}
