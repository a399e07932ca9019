using System.Linq;
using RSG;
using UnityEngine;

namespace BoardKings.Animation
{
	/// <summary>
	/// Calculated the animation from the object 'entry' position to the camera position, then 
	/// give to it new rotation based on the camera rotation.
	/// The target position is offset from the camera by the FinalOffsetFromCamera parameter.
	/// </summary>
	public abstract class BaseToCameraAnimationController : MonoBehaviour
	{
		public abstract void ApplyValues(
			float animationProgress, 
			Vector3 initialPosition, Quaternion initialRotation, 
			Vector3 targetPosition, Quaternion targetRotation);

		#region Serialized Fields

		[SerializeField] 
		private float _animationDuration = 1.0f;

		[SerializeField] 
		private Vector3 _finalOffsetFromCamera = new Vector3(0, 0, 4);
		public Vector3 FinalOffsetFromCamera { get { return _finalOffsetFromCamera; } set { _finalOffsetFromCamera = value; } }

		[SerializeField]
		private Vector3 _finalLocalRotation = new Vector3();
		public Vector3 FinalLocalRotation { get { return _finalLocalRotation; } set { _finalLocalRotation = value; } }

		#endregion
		#region Private Fields

		private float _animationProgress;

		private bool _animating;

		private Vector3 _initialPosition;
		private Vector3 _targetPosition;
		// indicates that we're starting point was locked and we can revert back to it
		private bool _positionDirty; 

		private Quaternion _initialRotation;
		private Quaternion _targetRotation;

		private Promise _promise = new Promise();

		#endregion
		#region Public Properties and Methods

		/// <summary>
		/// Starts the animation with the animation controller calculates.
		/// When the animation is done, the promise will be resolved.
		/// </summary>
		/// <returns>The promise to animate.</returns>
		public IPromise StartAnimating()
		{
			if (_animating)
			{
				return _promise;
			}

			_promise = new Promise();
			_positionDirty = true;
			_initialPosition = transform.position;
			_initialRotation = transform.rotation;

			_animating = true;

			RefreshFinalState();

			return _promise;
		}

		public void ResetToInitialState()
		{
			if (!_positionDirty)
			{
				return;
			}
			_positionDirty = false;

			transform.position = _initialPosition;
			transform.rotation = _initialRotation;

			_animating = false;
			_animationProgress = 0;

			if (_promise.CurState == PromiseState.Pending)
			{
				_promise.Resolve();
			}
		}

		#endregion
		#region Private methods

		private void RefreshFinalState()
		{
			var cameraTransform = Camera.main.transform;

			_targetPosition = CalculateTargetPosition(cameraTransform);
			_targetRotation = CalculateFinalRotation(Camera.main.transform.rotation);
		}

		public Vector3 CalculateTargetPosition(Transform cameraTransform)
		{
			var finalOffsetVectors = new[]{
				cameraTransform.forward * _finalOffsetFromCamera.z,
				cameraTransform.right * _finalOffsetFromCamera.x,
				cameraTransform.up * _finalOffsetFromCamera.y,
			};

			return cameraTransform.position + (finalOffsetVectors.Aggregate((total, current) => total + current));
		}

		public Quaternion CalculateFinalRotation(Quaternion cameraRotation)
		{
			var worldFinalRotation = Quaternion.Euler(_finalLocalRotation);
			// transform the local vector rotation to world space.
			return cameraRotation * worldFinalRotation;
		}

		private void Update()
		{
			if (!_animating)
			{
				return;
			}

			RefreshFinalState();

			if (_animationProgress < 1.0f)
			{
				_animationProgress += Time.deltaTime / _animationDuration;
				AnimationTick(_animationProgress);
			}
			else
			{
				AnimationTick(1);
				_animating = false;
				_animationProgress = 0;
				_promise.Resolve();
			}
		}

		private void AnimationTick (float progress)
		{
			ApplyValues(progress, _initialPosition, _initialRotation, _targetPosition, _targetRotation);
		}

		#endregion
	}
}
