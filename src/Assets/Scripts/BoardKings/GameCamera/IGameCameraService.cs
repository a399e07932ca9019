/*
 * Exposes the game camera's controls as Strange signals. Callers dispatch signals to move, reset,
 * shake, pan, follow a transform, toggle interaction or animate the field of view. They listen to
 * signals such as MoveCameraFinished, ResetCameraToDefaultFinished and CameraFollowingStopped to
 * learn when an action has ended.
 */
using UnityEngine;
using strange.extensions.signal.impl;
using BoardKings.GameCamera.Data;

namespace BoardKings.GameCamera
{
    public interface IGameCameraService
    {
        Signal InitializeCamera { get; }
        Signal CameraPositionUpdated { get; }
        Signal MoveCameraFinished { get; }
        Signal<MoveCameraData> MoveCameraToPosition { get; }
        Signal ResetCameraToDefaultPositionAndFOV { get; }
        Signal ResetCameraToDefaultPositionImmediate { get; }
        Signal ResetCameraToDefaultFinished { get; }
        Signal<CameraShakeData> ShakeCamera { get; }
        Signal<CameraShakeData[]> ShakeCameraArray { get; }
        Signal ShakeCameraWithAnimator { get; }
        Signal<Transform> StartCameraFollow { get; }
        Signal StopCameraFollow { get; }
        Signal<bool> SetUserInteractionEnabled { get; }
        Signal ForceInteractionDisabled { get; }
        Signal ForceInteractionEnabled { get; }
        Signal<bool> SetCameraShakeEnabled { get; }
        /// <summary>
        /// The second float is nullable, so a caller can pass null instead of a value.
        /// </summary>
        Signal<float, float?> AnimateCameraFOV { get; }
        Signal<Vector3> PanCameraToPosition { get; }
        Signal CameraFollowingStopped { get; }
    }
}
