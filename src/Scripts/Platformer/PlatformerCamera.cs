/*
 * Moves a 2D platformer view sideways by following an avatar pivot, without touching the camera
 * transform during normal play. Each Update computes a horizontal step, adds it to VirtualPosition
 * and passes it to every registered IPlatformerMoveable, which shift themselves. The step is the
 * smaller of a velocity-based move and twice a lerp-based move toward the pivot, clamped so the
 * view stays between the start and end edges. SetUpDefinition must come before Initialize enables
 * Update, since the step math reads the camera definition every frame. TransitionBossState stops
 * following and animates the real transform and orthographic size to the boss framing, then
 * resolves a promise.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using RSG;

namespace BoardKings.Platformer
{
	public class PlatformerCamera : MonoBehaviour
	{
		/// <summary>
		/// Steps smaller than this in magnitude are rounded to zero, so MoveWorldTo skips notifying
		/// movables for tiny jitter.
		/// </summary>
		private const float ERROR_RANGE = 0.0001f;

		[SerializeField] private Camera _cam;
		[SerializeField] private Camera _landscapeCam;

		private Transform _startEdge;
		private Transform _endEdge;
		private Transform _followPivot;

		private PlatformerParallaxLayer[] _parallaxLayers;
		private PlatformerTilePlacer _tilePlacer;

		public float Size
		{
			get { return _cam.orthographicSize; }
			private set { _cam.orthographicSize = value; }
		}

		/// <summary>
		/// Running sum of every nonzero step passed to movables; glue layers and the milestone
		/// placer read it to know how far the view has travelled.
		/// </summary>
		public float VirtualPosition
		{
			get;
			set;
		}

		/// <summary>
		/// Last frame's step divided by its deltaTime; the next frame's velocity move accelerates
		/// from this value.
		/// </summary>
		private float _xVelocity;
		private float _speed = 1f;
		private bool _initialized;

		private List<IPlatformerMoveable> _movables;
		private PlatformerWorldCameraDefinition _cameraDefinition;

		private bool _bossState;

		public RenderTexture RenderTexture
		{
			get { return _cam.targetTexture; }
		}

		/// <summary>
		/// These are scaled by _speed from SetSpeed: linearly here and for both speed caps, by its
		/// square for acceleration, so speed 2 doubles MaxSpeed and quadruples Acceleration.
		/// </summary>
		private float MinLerpCoefficient { get { return _cameraDefinition.MinLerpCoefficient * _speed; } }
		private float MaxSpeedFactor { get { return _cameraDefinition.MaxSpeedFactor * _speed; } }
		private float MaxSpeed { get { return _cameraDefinition.MaxSpeed * _speed; } }
		private float Acceleration { get { return _cameraDefinition.Acceleration * _speed * _speed; } }

		/// <summary>
		/// Applies the definition's size at once; must precede Initialize because PerformUpdate
		/// reads the definition on every frame.
		/// </summary>
		public void SetUpDefinition(PlatformerWorldCameraDefinition cameraDefinition)
		{
			_cameraDefinition = cameraDefinition;
			_cam.orthographicSize = cameraDefinition.Size;
		}

		/// <summary>
		/// The movables list is kept by reference, so entries added to it later are notified too.
		/// </summary>
		public void Initialize(Transform startEdge, Transform endEdge, Transform avatarPivot, List<IPlatformerMoveable> movables)
		{
			_startEdge = startEdge;
			_endEdge = endEdge;
			_followPivot = avatarPivot;
			_movables = movables;
			_initialized = true;
		}

		public void SetSpeed(float speed)
		{
			_speed = speed;
		}

		/// <summary>
		/// Does nothing until Initialize has run, and stops once the boss transition sets
		/// _bossState, which nothing in this class clears.
		/// </summary>
		public void Update()
		{
			if (!_initialized || _bossState)
			{
				return;
			}

			PerformUpdate();
		}

		/// <summary>
		/// Following continues during the TransitionDelay wait, because _bossState is set only
		/// after it.
		/// </summary>
		public IPromise TransitionBossState()
		{
			Promise promise = new Promise();

			StartCoroutine(TransitionBossStateRoutine(promise));

			return promise;
		}

		private IEnumerator TransitionBossStateRoutine(Promise transitionPromise)
		{
			yield return new WaitForSeconds(_cameraDefinition.TransitionDelay);

			_bossState = true;

			float timePassed = 0f;
			float startX = transform.localPosition.x;
			float startY = transform.localPosition.y;
			float startSize = Size;

			// Eases x, y and size from their start values along TransitionCurve while keeping z;
			// with a TransitionDuration of zero or less the loop is skipped.
			while (timePassed < _cameraDefinition.TransitionDuration)
			{
				float ratio = timePassed / _cameraDefinition.TransitionDuration;
				float value = _cameraDefinition.TransitionCurve.Evaluate(ratio);

				transform.localPosition = new Vector3(Mathf.Lerp(startX, _cameraDefinition.TransitionX, value),
													  Mathf.Lerp(startY, _cameraDefinition.TransitionY, value),
													  transform.localPosition.z);

				Size = Mathf.Lerp(startSize, _cameraDefinition.TransitionSize, value);

				timePassed += Time.deltaTime;
				yield return null;
			}

			// Snaps to the exact targets, since the loop's last frame uses a ratio below 1 and the
			// curve value there need not reach the target.
			transform.localPosition = new Vector3(Mathf.Lerp(startX, _cameraDefinition.TransitionX, 1),
				Mathf.Lerp(startY, _cameraDefinition.TransitionY, 1),
				transform.localPosition.z);

			Size = Mathf.Lerp(startSize, _cameraDefinition.TransitionSize, 1);

			transitionPromise.Resolve();
		}

		public void PerformUpdate()
		{
			float xMovement = GetNewXPosition();

			MoveWorldTo(xMovement);
		}

		/// <summary>
		/// Returns a movement delta, not an absolute x. Example: pivot 10 to the right, deltaTime
		/// 0.02, MinLerpCoefficient 5 and MaxLerpTime above 0.02 give a lerp move of 1, so the cap
		/// is 2; previous velocity 0 and Acceleration 50 give a velocity move of 1 × 0.02 = 0.02,
		/// which wins before edge clamping.
		/// </summary>
		private float GetNewXPosition()
		{
			float delta = GetDelta();
			float direction = GetDirection(delta);

			float velocityMove = CalculateMovableDistanceByVelocity(delta);
			float lerpMove = CalculateMovableDistanceByLerping();

			float combinedMove = CalculateDistanceToMove(velocityMove, lerpMove, direction);
			float clampedNewXPosition = GetClampedNewXPosition(combinedMove);

			return clampedNewXPosition;
		}

		private void MoveWorldTo(float newXPosition)
		{
			float xMovement = newXPosition;
			// Stored even when the step is zero, which resets velocity to 0 after a clamped or
			// sub-threshold frame.
			_xVelocity = xMovement / Time.deltaTime;

			if (xMovement == 0f)
			{
				return;
			}

			VirtualPosition += xMovement;
			MoveParallaxLayers(xMovement);
		}

		public void MoveParallaxLayers(float xMovement)
		{
			for (int i = 0; i < _movables.Count; i++)
			{
				_movables[i].OnCameraMoved(xMovement, this);
			}
		}

		/// <summary>
		/// Positive when the pivot lies to the right of the camera.
		/// </summary>
		private float GetDelta()
		{
			return _followPivot.position.x - transform.position.x;
		}

		/// <summary>
		/// Mathf.Sign returns 1 for 0, so a centred pivot counts as rightward; its lerp move is 0,
		/// so the combined step is still 0.
		/// </summary>
		private float GetDirection(float delta)
		{
			return Mathf.Sign(delta);
		}

		/// <summary>
		/// Accelerates last velocity toward the pivot, caps speed at MaxSpeed plus MaxSpeedFactor
		/// times the distance so farther pivots allow faster motion, then turns it into this
		/// frame's distance.
		/// </summary>
		private float CalculateMovableDistanceByVelocity(float delta)
		{
			return Mathf.Clamp(_xVelocity + Acceleration * Time.deltaTime * GetDirection(delta),
				-MaxSpeed - MaxSpeedFactor * Mathf.Abs(delta),
				MaxSpeed + MaxSpeedFactor * Mathf.Abs(delta)) * Time.deltaTime;
		}

		/// <summary>
		/// Covers a fraction of the gap to the pivot: MinLerpCoefficient times deltaTime, with
		/// deltaTime capped at MaxLerpTime and the fraction never above 0.3.
		/// </summary>
		private float CalculateMovableDistanceByLerping()
		{
			return Mathf.Lerp(transform.position.x, _followPivot.position.x, Mathf.Min(MinLerpCoefficient * Mathf.Min(Time.deltaTime, _cameraDefinition.MaxLerpTime), 0.3f)) - transform.position.x;
		}

		/// <summary>
		/// Uses magnitudes only, so a velocity still pointing away from the pivot is redirected
		/// toward it; twice the lerp move bounds the step.
		/// </summary>
		private float CalculateDistanceToMove(float velocityMove, float lerpMove, float direction)
		{
			return Mathf.Min(Mathf.Abs(velocityMove), Mathf.Abs(lerpMove) * 2) * direction;
		}

		/// <summary>
		/// Keeps camera x plus the step between startEdge + Size and endEdge − Size, using the
		/// orthographic size as the margin at each end.
		/// </summary>
		private float GetClampedNewXPosition(float xMovement)
		{
			float clampedMovement = Mathf.Clamp(xMovement, _startEdge.position.x + _cam.orthographicSize - transform.position.x,
				_endEdge.position.x - _cam.orthographicSize - transform.position.x);

			clampedMovement = Mathf.Abs(clampedMovement) < ERROR_RANGE ? 0 : clampedMovement;

			return clampedMovement;
		}
	}
}
