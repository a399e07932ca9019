/*
 * Plays camera shakes by offsetting this object's local position and rotation each frame around
 * the pose saved when a shake begins. StartShake launches one coroutine per shake, each waiting
 * its delay and then until no shake is running, so shakes play one at a time. Update applies the
 * active shake, restores the saved pose once it becomes inactive, and raises CameraUpdated on
 * every shaken frame.
 */
using DG.Tweening;
using EZCameraShake;
using UnityEngine;
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;
using System.Collections;
using Object = UnityEngine.Object;

namespace BoardKings.GameCamera
{

	/// <summary>
	/// Settings for one shake; Delay is waited in seconds before the shake may start.
	/// </summary>
	[System.Serializable]
	public class CameraShakeData
	{
		public float Magnitude;
		public float Roughness;
		public Vector3 PositionInfluence;
		public Vector3 RotationInfluence;
		public float FadeInTime;
		public float FadeOutTime;
		public float Delay;
	}

	public class CameraShakeView : View {

		private Vector3 _originalPosition;
		private Vector3 _originalLocalEuler;
		/// <summary>
		/// Set when a coroutine starts a shake and cleared by Update once that shake goes inactive;
		/// it guards both the queue and Update.
		/// </summary>
		private bool _isShaking = false;
		private CameraShakeInstance _shakeInstance;

		private Vector3 _posAddShake;
		private Vector3 _rotAddShake;

		public CameraShakeView() : base(){
			CameraUpdated = new Signal ();
		}

		public Signal CameraUpdated { get; private set; }


		#region Camera Shake
		public void StartShake(params CameraShakeData[] shakeDatas){
			foreach (CameraShakeData shakeData in shakeDatas) {
				StartCoroutine (InstantiateShake (shakeData));
			}
		}

		private IEnumerator InstantiateShake(CameraShakeData shakeData) {
			yield return new WaitForSeconds(shakeData.Delay);

			// A coroutine sets the flag before its next yield, so another waiting coroutine sees
			// it and keeps waiting.
			while (_isShaking){
				yield return null;
			}

			_isShaking = true;

			// The pose is captured at each shake's start, so a shake that follows another starts
			// from the restored pose.
			_originalPosition = transform.localPosition;
			_originalLocalEuler = transform.localEulerAngles;

			_shakeInstance = new CameraShakeInstance(shakeData.Magnitude, shakeData.Roughness, shakeData.FadeInTime, shakeData.FadeOutTime)
			{
				PositionInfluence = shakeData.PositionInfluence,
				RotationInfluence = shakeData.RotationInfluence
			};

			yield return null;
		}

		void Update(){


			if (!_isShaking) return;


			// When the shake has faded out, the saved pose is restored and CameraUpdated is not
			// raised for that frame.
			if (_shakeInstance.CurrentState == CameraShakeState.Inactive)
			{
				_shakeInstance = null;
				_isShaking = false;
				transform.localPosition = _originalPosition;
				transform.localEulerAngles = _originalLocalEuler;
				return;
			}	

			// Offsets are added to the saved pose, not the current one, so they do not accumulate
			// from frame to frame.
			_posAddShake = _originalPosition;
			_rotAddShake = _originalLocalEuler;

			if (_shakeInstance.CurrentState != CameraShakeState.Inactive) {
				_posAddShake += CameraUtilities.MultiplyVectors(_shakeInstance.UpdateShake(),
					_shakeInstance.PositionInfluence);
				_rotAddShake += CameraUtilities.MultiplyVectors(_shakeInstance.UpdateShake(),
					_shakeInstance.RotationInfluence);
			}

			transform.localPosition = _posAddShake;
			transform.localEulerAngles = _rotAddShake;

			CameraUpdated.Dispatch ();
		}
		#endregion
	}
}
