/*
 * Holds the signals through which camera commands and camera events are exchanged; it contains no
 * logic beyond creating them and one relay. Every signal is created once in the constructor, and
 * the properties only have private setters, so all users share the same instances for the object's
 * lifetime. ForceInteractionDisabled and ForceInteractionEnabled are forwarded as
 * SetUserInteractionEnabled with false or true, so listeners of that signal also see forced
 * changes. AnimateCameraFOV carries a target field of view and an optional duration, and
 * MoveCameraToPosition carries a MoveCameraData.
 */
using MideRel.Extensions;
using UnityEngine;
using strange.extensions.signal.impl;
using BoardKings.Game;
using BoardKings.Game.FeatureFlags;
using BoardKings.GameCamera.Data;

namespace BoardKings.GameCamera
{
    public class GameCameraService : IGameCameraService
	{
		public GameCameraService()
		{
			InitializeCamera = new Signal();
			CameraPositionUpdated = new Signal();
			MoveCameraFinished = new Signal();
			MoveCameraToPosition = new Signal<MoveCameraData>();
			ResetCameraToDefaultPositionAndFOV = new Signal();
			ResetCameraToDefaultPositionImmediate = new Signal();
			ResetCameraToDefaultFinished = new Signal();
			ShakeCamera = new Signal<CameraShakeData>();
			ShakeCameraArray = new Signal<CameraShakeData[]>();
			ShakeCameraWithAnimator = new Signal();
			StartCameraFollow = new Signal<Transform>();
			StopCameraFollow = new Signal();
			SetUserInteractionEnabled = new Signal<bool>();
			SetCameraShakeEnabled = new Signal<bool>();
			AnimateCameraFOV = new Signal<float, float?>();
			PanCameraToPosition = new Signal<Vector3>();
			CameraFollowingStopped = new Signal();
			ForceInteractionDisabled = new Signal();
			ForceInteractionEnabled = new Signal();
			// Both relay signals must exist before listeners are attached; the lambdas read
			// SetUserInteractionEnabled at dispatch time, not when they are attached.
			ForceInteractionDisabled.AddListener(() => SetUserInteractionEnabled.Dispatch(false));
			ForceInteractionEnabled.AddListener(() => SetUserInteractionEnabled.Dispatch(true));
		}

        #region Signals
        public Signal InitializeCamera { get; private set; }
        public Signal CameraPositionUpdated { get; private set; }
        public Signal MoveCameraFinished { get; private set; }
        public Signal<MoveCameraData> MoveCameraToPosition { get; private set; }
        public Signal ResetCameraToDefaultPositionAndFOV { get; private set; }
        public Signal ResetCameraToDefaultPositionImmediate { get; private set; }
        public Signal ResetCameraToDefaultFinished { get; private set; }
        public Signal<CameraShakeData> ShakeCamera { get; private set; }
        public Signal<CameraShakeData[]> ShakeCameraArray { get; private set; }
        public Signal ShakeCameraWithAnimator { get; private set; }
        public Signal<Transform> StartCameraFollow { get; private set; }
        public Signal StopCameraFollow { get; private set; }
        public Signal<bool> SetUserInteractionEnabled { get; private set; }
        public Signal ForceInteractionDisabled { get; private set; }
        public Signal ForceInteractionEnabled { get; private set; }
        public Signal<bool> SetCameraShakeEnabled { get; private set; }
        public Signal<float, float?> AnimateCameraFOV { get; private set; }
        public Signal<Vector3> PanCameraToPosition { get; private set; }
        public Signal CameraFollowingStopped { get; private set; }
        #endregion
	}
}
