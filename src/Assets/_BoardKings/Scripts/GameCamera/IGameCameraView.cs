/*
 * Contract for the game camera view. Its signals report position updates, finished moves and a
 * stopped follow. Its methods initialize it with a world center and tile count, move or snap it to
 * positions or the default, animate field of view, follow a target, and expose the main and UI
 * cameras.
 */
using BoardKings.GameCamera.Data;
using strange.extensions.signal.impl;
using UnityEngine;

namespace BoardKings.GameCamera
{
	public interface IGameCameraView
	{
		Signal CameraPositionUpdate { get; }
		Signal CameraFinishedMove { get; }
		Signal CameraFinishedMoveToDefaultPosition { get; }
		Signal CameraFollowStopped { get; }
		bool IsFollowing { get; }

		void Initialize(Vector3 worldCenter, int maxTileCount);
		void EnableCameraMovement();
		void DisableCameraMovement();
		void StartMoveCameraToPosition(MoveCameraData moveCameraData);
		void StartAnimatingFOV(float fieldOfView, float? duration);
		void SnapCameraToPosition(MoveCameraData moveCameraData);
		void StartMoveCameraToDefaultPositionAndFOV();
		void SnapToDefaultPosition();
		void StartFollowTarget(Transform target);
		void SoftStopFollowingTarget();
		void StopFollowingTarget();
		void UpdateBoardSize(int tilesCount);
		Camera GetMainCamera();
		Camera GetUICamera();
	}
}
