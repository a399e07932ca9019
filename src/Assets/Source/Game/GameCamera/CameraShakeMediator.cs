/*
 * Gates camera-shake requests from the camera service behind an enable flag and passes them to the
 * shake view, while relaying the view's per-frame updates as camera position updates.
 */
using System;
using strange.extensions.mediation.impl;
using Object = UnityEngine.Object;

namespace BoardKings.GameCamera
{
	public class CameraShakeMediator : Mediator
	{
		#region Property Injection

		[Inject]
		public IGameCameraService GameCameraService { get; private set; }

		[Inject]
		public CameraShakeView MediatedCameraShakeView { get; private set; }


		/// <summary>
		/// Starts true; while false, both single and array shake requests are dropped rather than
		/// queued.
		/// </summary>
		bool _isEnabled = true;

		#endregion

		#region UnityEvents

		public override void OnRegister() 
		{
			MediatedCameraShakeView.CameraUpdated.AddListener (this.OnCameraUpdated);
			GameCameraService.ShakeCamera.AddListener(this.OnShakeCamera);
			GameCameraService.ShakeCameraArray.AddListener(this.OnShakeCameraArray);
			GameCameraService.SetCameraShakeEnabled.AddListener (this.UpdateCameraShakeIsEnabled);
		}

		#endregion

		#region Camera Service Event Response

		void OnCameraUpdated() {
			// Forward this event to the camera system
			GameCameraService.CameraPositionUpdated.Dispatch();
		}

		void OnShakeCamera(CameraShakeData shakeData)
		{
			if (!_isEnabled) return;

			MediatedCameraShakeView.StartShake(shakeData);
		}

		/// <summary>
		/// The whole array goes to the view, which starts a waiting coroutine for each shake.
		/// </summary>
		void OnShakeCameraArray(params CameraShakeData[] shakeDatas) 
		{
			if (!_isEnabled) return;
			MediatedCameraShakeView.StartShake( shakeDatas );
		}

		/// <summary>
		/// Only affects requests arriving later; shakes already handed to the view keep running.
		/// </summary>
		void UpdateCameraShakeIsEnabled( bool isEnabled ) {
			_isEnabled = isEnabled;
		}

		/// <summary>
		/// Removes the four listeners added in OnRegister.
		/// </summary>
		public override void OnRemove()
		{
			MediatedCameraShakeView.CameraUpdated.RemoveListener (this.OnCameraUpdated);
			GameCameraService.ShakeCamera.RemoveListener(this.OnShakeCamera);
			GameCameraService.ShakeCameraArray.RemoveListener(this.OnShakeCameraArray);
			GameCameraService.SetCameraShakeEnabled.RemoveListener (this.UpdateCameraShakeIsEnabled);
		}
		#endregion

	}
}
