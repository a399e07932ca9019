/*
 * Drives the board camera as an orbit rig. The camera sits a set distance back along its own
 * forward axis from a look-at point on the y = 0 ground plane. Touch callbacks for tilt, twist,
 * pinch and drag change the rotation, distance or point, and UpdatePosition then re-places the
 * camera. Three tweens animate scripted moves to a position, to the default framing and to a field
 * of view, and a counter of running tweens pauses target following in Update. The injection-time
 * Initialize must run before Initialize(worldCenter, maxTileCount), because the signals and
 * original rotation it sets are used there.
 */
using BitBenderGames;


using MideRel.JellyTween;
using MideRel.JellyTween.Base.Easing;

using BoardKings.GameCamera.Data;

using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;

using UnityEngine;


namespace BoardKings.GameCamera
{
	public class GameCameraView : View, IGameCameraView
	{
		public Signal CameraPositionUpdate { get; private set; }
		public Signal CameraFinishedMove { get; private set; }
		public Signal CameraFinishedMoveToDefaultPosition { get; private set; }
		public Signal CameraFollowStopped { get; private set; }

		[SerializeField]
		private float _defaultCameraDistance = 8;


		private float _defaultFOV;
		private TouchInputController _inputCont;
		private Vector2 _lastDragPosition = Vector2.zero;

		/// <summary>
		/// Only the four gesture handlers check this flag; scripted tweens, snaps and following
		/// still move the camera while it is false.
		/// </summary>
		private bool _isCameraMoveActive = true;

		[SerializeField]
		private float _followingSpeed = 5.0f;
		[Tooltip("Automatically stops following if the angle to rotate is less than this number")]
		[SerializeField]
		private float _autoStopFollowThreshold = 1.0f;
		[SerializeField]
		private Vector2 _followRatioFromCenter = new Vector2(0.1f, 0.4f);
		[Tooltip("Translates between zoom (0..1) to the affect on follow speed")]
		[SerializeField]
		private Vector2 _zoomFollowSpeedRatio = new Vector2(0.1f, 0.9f);

		[SerializeField]
		private float _orbitSpeed = 100f;

		[SerializeField]
		private float _zoomSpeed = -5000;

		[SerializeField]
		private Vector2 _dragSpeed = new Vector2(2.0f, 0.4f);

		[SerializeField]
		private float _tiltSpeed = 10000;

		[SerializeField]
		private float _tweenDuration = 1f;
		[SerializeField]
		private EaseType _cameraEasing;

		[SerializeField]
		private Vector2 _zoomBoundaries = new Vector2(11, 53);
		[SerializeField]
		private float _boundaryX = 10f;
		[SerializeField]
		private float _boundaryZ = 10f;

		[Tooltip("The maximum time a frame should be for drag operation. Protection versus spikes.")]
		[SerializeField]
		private float _protectionTime = 0.1f;
		[Tooltip("The maximum distance we can perform a under a spike .Protection versus spikes.")]
		[SerializeField]
		private float _projectionDistance = 0.5f;

		[SerializeField]
		private Camera _mainCamera;
		[SerializeField]
		private Camera _uiCamera;

		private Quaternion _originalCameraRotation;

		private Vector3 _targetPosition;
		private Vector3 _startCameraFromPosition;
		private Quaternion _startCameraFromRotation;
		private Vector3 _destinationCameraPosition;
		private float _targetDistance;
		private Vector2 _lastTiltPosition;

        /// <summary>
        /// Counts running tweens; while it is above zero, Update skips following so the tween alone
        /// controls rotation.
        /// </summary>
        private bool IsTransitioning { get { return _activeTransitionsCount > 0; } }

		private Transform _followTarget;
		private Vector3 _currentFollowPosition;
		private bool _isFollowing;
		private bool _canAutoStopFollowing;

		private Vector3 _worldCenter;
		private int _maxTileCount;
		private float _currentBoardSize;
		private Vector2 _currentMinBoundary;
		private Vector2 _currentMaxBoundary;

		private float _lastTurnAngle;
		private float _lastPinch;
		private float _currentZoom;
		private float _currentZoomFollowSpeedRatio;
		private float _currentFollowRatioFromCenter;

		private ValueToTween _cameraGoToTween;
		private ValueToTween _cameraGoToDefaultTween;
		private ValueToTween _cameraFOVTween;

		private int _activeTransitionsCount;

		private Transform _cachedTransform;

		protected Transform CachedTransform
		{
			get
			{
				if (_cachedTransform == null)
				{
					_cachedTransform = transform;
				}
				return _cachedTransform;
			}
		}

		public bool IsFollowing { get { return _isFollowing; } }

		[PostConstruct]
		public void Initialize()
		{
			CameraPositionUpdate = new Signal();
			CameraFinishedMove = new Signal();
			CameraFinishedMoveToDefaultPosition = new Signal();
			CameraFollowStopped = new Signal();
			// Captured once here, this FOV is the value that SnapToDefaultPosition and the default
			// tween return to.
			_defaultFOV = _mainCamera.fieldOfView;

			// Requires a TouchInputController on the same GameObject. Each gesture's start event
			// stores a baseline that its update handler then diffs against.
			_inputCont = GetComponent<TouchInputController>();
			_inputCont.OnMultiTouchPanStart += CacheTiltPosition;
			_inputCont.OnMultiTouchPanUpdate += UpdateTilt;
			_inputCont.OnMultiTouchTurnStart += ResetLastTurnAngle;
			_inputCont.OnMultiTouchTurnUpdate += UpdateCameraOrbit;
			_inputCont.OnPinchStart += ResetPinch;
			_inputCont.OnPinchUpdate += UpdatePichZoom;
			_inputCont.OnDragStart += ResetDrag;
			_inputCont.OnDragUpdate += UpdateDrag;

			// The rotation at construction becomes the default framing's rotation, used by
			// DefaultCameraPosition and both default moves.
			_originalCameraRotation = CachedTransform.rotation;

            _cameraFOVTween = gameObject.AddComponent<ValueToTween>();
            _cameraFOVTween.OnValueChanged += ChangeCameraFOV;
            // Each tween completion re-derives the look-at point and distance from the new pose,
            // so later gestures orbit around what the camera now faces.
            _cameraFOVTween.OnTweenComplete += () =>
                                               {
                                                   --_activeTransitionsCount;
                                                   RecalculateTargetData();
                                                   CameraFinishedMove.Dispatch();
                                               };

            _cameraGoToTween = gameObject.AddComponent<ValueToTween>();
			_cameraGoToTween.OnValueChanged += MoveCameraToPosition;
			_cameraGoToTween.OnTweenComplete += () =>
			                                    {
			                                    	--_activeTransitionsCount;
													RecalculateTargetData();
													CameraFinishedMove.Dispatch();
			                                    };

			_cameraGoToDefaultTween = gameObject.AddComponent<ValueToTween>();
			_cameraGoToDefaultTween.OnValueChanged += MoveCameraToDefaultPosition;
			_cameraGoToDefaultTween.OnTweenComplete += () =>
			                                           {
			                                               // Sets the counter to zero outright rather than
			                                               // decrementing, matching
			                                               // StartMoveCameraToDefaultPositionAndFOV setting it
			                                               // to 1 regardless of other tweens.
			                                               _activeTransitionsCount = 0;
			                                               RecalculateTargetData();
			                                               _isInDefaultPosition = true;
			                                               CameraFinishedMoveToDefaultPosition.Dispatch();
			                                           };

			RecalculateTargetData();
		}

		private Vector3 DefaultCameraPosition
		{
			// Backs the camera off from the world centre along the original forward axis; for
			// example, forward (0, -0.707, 0.707) and distance 8 give worldCenter + (0, 5.66,
			// -5.66).
			get { return _worldCenter - _originalCameraRotation * Vector3.forward * _defaultCameraDistance; }
		}

		private bool _isInDefaultPosition;

		/// <summary>
		/// Call after the injection-time Initialize. Boundaries are computed here from the board
		/// size as it stands, which stays 0 until UpdateBoardSize runs, so until then drags are
		/// clamped to the world centre.
		/// </summary>
		public void Initialize(Vector3 worldCenter, int maxTileCount)
		{
			_worldCenter = worldCenter;
			_maxTileCount = maxTileCount;
			_isInDefaultPosition = false;

			SnapToDefaultPosition();
			UpdateBoundaries();
			RecalculateTargetData();
		}

		public void EnableCameraMovement()
		{
			_isCameraMoveActive = true;
		}

		public void DisableCameraMovement()
		{
			_isCameraMoveActive = false;
		}

		public void StartMoveCameraToPosition(MoveCameraData moveCameraData)
		{
			++_activeTransitionsCount;
			// A null Duration falls back to _tweenDuration. The tween value runs from 0 to 1, and
			// MoveCameraToPosition uses it as the lerp factor between the poses stored below.
			_cameraGoToTween.Play(0f, 1f, moveCameraData.Duration ?? _tweenDuration, _cameraEasing);

			_startCameraFromPosition = CachedTransform.position;
			_startCameraFromRotation = CachedTransform.rotation;

			_destinationCameraPosition = moveCameraData.WorldPosition;
			// Overwrites the look-at point; each tween step turns the camera toward it from
			// wherever the lerped position has reached.
			_targetPosition = moveCameraData.LookAt;
		}

        public void StartAnimatingFOV(float fieldOfView, float? duration)
        {
			duration = duration ?? _tweenDuration;
			++_activeTransitionsCount;
			// The tweened value is the field of view itself, running from the current one to the
			// requested one, and ChangeCameraFOV applies it directly.
			_cameraFOVTween.Play(_mainCamera.fieldOfView, fieldOfView, duration.Value, _cameraEasing);
        }

		public void SnapCameraToPosition(MoveCameraData moveCameraData)
		{
			_isInDefaultPosition = false;
			CachedTransform.position = moveCameraData.WorldPosition;
			// Faces the LookAt point from the new position, with world up. The orbit data are not
			// recalculated here, so a later gesture still uses the previous look-at point and
			// distance.
			CachedTransform.rotation = Quaternion.LookRotation(moveCameraData.LookAt - CachedTransform.position, Vector3.up);
			CameraPositionUpdate.Dispatch();
		}

        private float _fromFOVAnimationValue;

        public void StartMoveCameraToDefaultPositionAndFOV()
        {
			// If nothing has moved the camera since the last default framing, the completion
			// signal is sent at once without a tween.
			if (_isInDefaultPosition)
			{
				CameraFinishedMoveToDefaultPosition.Dispatch();
				return;
			}

            _cameraGoToDefaultTween.Play(0f, 1f, _tweenDuration, _cameraEasing);
            _fromFOVAnimationValue = _mainCamera.fieldOfView;
            // Forces the count to 1 so following stays paused during this move; the completion
            // handler sets it back to 0.
            _activeTransitionsCount = 1;
            _startCameraFromPosition = CachedTransform.position;
            _startCameraFromRotation = CachedTransform.rotation;

            // Refreshes _targetPosition, which the first tween steps look toward before they blend
            // into the original rotation.
            RecalculateTargetData();
        }

		public void SnapToDefaultPosition()
		{
			CachedTransform.position = DefaultCameraPosition;
			CachedTransform.rotation = _originalCameraRotation;
			_mainCamera.fieldOfView = _defaultFOV;
			CameraPositionUpdate.Dispatch();
			_isInDefaultPosition = true;
		}

		public void StartFollowTarget(Transform target)
		{
			// Following only rotates the camera in Update and leaves its position in place.
			// Computing the follow point now also moves _targetPosition onto it.
			_followTarget = target.transform;
			_isFollowing = true;
			_canAutoStopFollowing = false;
			_isInDefaultPosition = false;
			UpdateCurrentFollowPosition();
		}

		public void SoftStopFollowingTarget()
		{
			// Following continues until Update sees the remaining turn below
			// _autoStopFollowThreshold degrees, and then Update stops it.
			_canAutoStopFollowing = true;
		}

		public void StopFollowingTarget()
		{
			if (!_isFollowing)
			{
				return;
			}
			// Re-derives the look-at point from the final rotation before clearing, so gestures
			// after following orbit what the camera now faces.
			RecalculateTargetData();
			_followTarget = null;
			_isFollowing = false;
			_canAutoStopFollowing = false;
			_currentFollowPosition = Vector3.zero;
			CameraFollowStopped.Dispatch();
		}

		public void UpdateBoardSize(int tilesCount)
		{
			// Fraction of the maximum board size: for example, 20 of 40 tiles gives 0.5, which
			// halves the pan boundaries around the world centre.
			_currentBoardSize = (float)tilesCount / _maxTileCount;
			UpdateBoundaries();
		}

		public Camera GetMainCamera()
		{
			return _mainCamera;
		}

		public Camera GetUICamera()
		{
			return _uiCamera;
		}

		/// <summary>
		/// During the game, the camera will be move often. That should be called after each of such movement.
		/// </summary>
		private void RecalculateTargetData()
		{
			// A plane through the origin, forward and right has normal (0, 1, 0), so this is the
			// ground at y = 0. The ray from the screen centre, cast with the Camera on this
			// GameObject, meets it at _targetDistance, and that hit point becomes the orbit
			// centre.
			Plane plane = new Plane(Vector3.zero, Vector3.forward, Vector3.right);
			var ray = GetComponent<Camera>().ScreenPointToRay(new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0.0f));

			plane.Raycast(ray, out _targetDistance);
			_targetPosition = CachedTransform.position + ray.direction * _targetDistance;

			UpdateCurrentZoom();
		}

		private void UpdateCurrentZoom()
		{
			// Maps distance to a range from 0 (far) to 1 (near). With boundaries 11 and 53, a
			// distance of 32 gives 0.5, so the follow speed ratio becomes 0.5 and the follow ratio
			// from centre 0.25. Mathf.Lerp clamps its factor, so distances outside the boundaries
			// act like the nearer end.
			_currentZoom = (_zoomBoundaries.y - _targetDistance) / (_zoomBoundaries.y - _zoomBoundaries.x);
			_currentZoomFollowSpeedRatio = Mathf.Lerp(_zoomFollowSpeedRatio.x, _zoomFollowSpeedRatio.y, _currentZoom);
			_currentFollowRatioFromCenter = Mathf.Lerp(_followRatioFromCenter.x, _followRatioFromCenter.y, _currentZoom);
		}

		private void ResetDrag(Vector3 pos)
		{
			_lastDragPosition = pos;
		}

		private void CacheTiltPosition(Vector2 startTiltPosition)
		{
			_lastTiltPosition = startTiltPosition;
		}

		private void ResetLastTurnAngle()
		{
			_lastTurnAngle = 0f;
		}

		private void ResetPinch(float pinchDistance)
		{
			_lastPinch = pinchDistance;
		}

		private void UpdateTilt(Vector2 newTilt)
		{
			if (_isCameraMoveActive == false)
			{
				return;
			}

			Vector3 euler = CachedTransform.eulerAngles;
			// Finger movement since the last update, scaled by speed and frame time; vertical
			// movement pitches the camera and horizontal movement yaws it.
			Vector2 offset = (_lastTiltPosition - newTilt) * _tiltSpeed * Time.deltaTime;

			// Pitch is held between 20 and 80 degrees here in code, independent of any serialized
			// limits.
			euler.x = Mathf.Clamp(euler.x + offset.y, 20, 80);
			euler.y -= offset.x;

			CachedTransform.rotation = Quaternion.Euler(euler);

			// Re-places the camera from the unchanged look-at point and distance, so the tilt
			// orbits that point instead of turning the camera in place.
			UpdatePosition();

			_lastTiltPosition = newTilt;
		}

		private void UpdateCameraOrbit(float angle)
		{
			if (_isCameraMoveActive == false)
			{
				return;
			}

			var euler = CachedTransform.eulerAngles;
			// Uses the change in twist angle since the previous callback; ResetLastTurnAngle
			// zeroes the stored angle at gesture start.
			euler.y -= (angle - _lastTurnAngle) * Time.deltaTime * _orbitSpeed;

			CachedTransform.rotation = Quaternion.Euler(euler);

			UpdatePosition();
			_lastTurnAngle = angle;
		}

		private void UpdatePichZoom(float pinch)
		{
			if (_isCameraMoveActive == false)
			{
				return;
			}

			float difference = pinch - _lastPinch;
			// With the negative _zoomSpeed, spreading the fingers shortens the distance. A pinch
			// increase of 0.01 at 60 fps moves the camera about 0.83 units closer before the clamp
			// to _zoomBoundaries.
			_targetDistance += difference * _zoomSpeed * Time.deltaTime;
			_targetDistance = Mathf.Clamp(_targetDistance, _zoomBoundaries.x, _zoomBoundaries.y);

			UpdateCurrentZoom();
			UpdatePosition();
			_lastPinch = pinch;
		}

		private void UpdateDrag(Vector3 currentDragPosition)
		{
			// Ignored while the stored drag start is still zero, or while gestures are disabled.
			if (_lastDragPosition == Vector2.zero || !_isCameraMoveActive)
			{
				return;
			}
			Vector2 screen = new Vector2(Screen.width, Screen.height);

			float deltaTime = Mathf.Clamp(Time.deltaTime, 0, _protectionTime);
			// Negated so the board follows the finger. With the default _dragSpeed, the speed
			// blends from 2.0 far out to 0.4 close in; x then uses 0.6 of the screen width and y
			// the full height.
			Vector2 offset = ((Vector2)currentDragPosition - _lastDragPosition) * deltaTime * Mathf.Lerp(_dragSpeed.x, _dragSpeed.y, _currentZoom) * -1.0f;
			offset.x *= screen.x * 0.6f;
			offset.y *= screen.y;

			// To protect against performance spikes and bad input.
			// We should use the same offset but checking the magnitude of the drag.
			if (Time.deltaTime > _protectionTime)
			{
				// On a slow frame the offset keeps its direction but its length is capped at
				// _projectionDistance, on top of the deltaTime clamp above.
				offset = offset.normalized * Mathf.Clamp(offset.magnitude, 0, _projectionDistance);
			}

			// Moves the look-at point along the camera's forward and right axes, flattened onto
			// the XZ plane, so a drag never changes its height.
			_targetPosition += Vector3.Scale(new Vector3(1.0f, 0.0f, 1.0f), CachedTransform.forward * offset.y + CachedTransform.right * offset.x);

			UpdateBoundaries();

			// Keeps the look-at point inside the rectangle that UpdateBoundaries just built.
			_targetPosition.x = Mathf.Clamp(_targetPosition.x, _currentMinBoundary.x, _currentMaxBoundary.x);
			_targetPosition.z = Mathf.Clamp(_targetPosition.z, _currentMinBoundary.y, _currentMaxBoundary.y);

			UpdatePosition();

			_lastDragPosition = currentDragPosition;
		}

		private void UpdateBoundaries()
		{
			UpdateMinBoundary();
			UpdateMaxBoundary();
		}

		private void UpdateMinBoundary()
		{
			// Example: centre x 0, _boundaryX 10 and board size 0.5 give a minimum x of -5;
			// UpdateMaxBoundary mirrors it to +5.
			_currentMinBoundary = new Vector2(_worldCenter.x - _boundaryX * _currentBoardSize, _worldCenter.z - _boundaryZ * _currentBoardSize);
		}

		private void UpdateMaxBoundary()
		{
			_currentMaxBoundary = new Vector2(_worldCenter.x + _boundaryX * _currentBoardSize, _worldCenter.z + _boundaryZ * _currentBoardSize);
		}

		private void UpdatePosition()
		{
			_isInDefaultPosition = false;
			// Orbit rule: the camera sits _targetDistance back along its forward axis from the
			// look-at point.
			CachedTransform.position = _targetPosition - CachedTransform.forward * _targetDistance;
			CameraPositionUpdate.Dispatch();
		}

		private void Update()
		{
            // Following is suspended while any tween runs.
            if (_isFollowing && !IsTransitioning)
            {
				UpdateCurrentFollowPosition();

				Quaternion targetRotation = Quaternion.LookRotation(_currentFollowPosition - CachedTransform.position);

				// Only applies after SoftStopFollowingTarget; a normal follow never ends on its
				// own.
				if (_canAutoStopFollowing && Quaternion.Angle(targetRotation, CachedTransform.rotation) < _autoStopFollowThreshold)
				{
					StopFollowingTarget();
					return;
				}

				// Rotation only, eased by frame time × _followingSpeed × the zoom-based ratio; for
				// example, 0.016 × 5 × 0.5 = 0.04 of the remaining turn per frame.
				CachedTransform.rotation = Quaternion.Lerp(CachedTransform.rotation, targetRotation, Time.deltaTime
				                                                                                     * _followingSpeed
				                                                                                     * _currentZoomFollowSpeedRatio);

				CameraPositionUpdate.Dispatch();
			}
		}

		private void UpdateCurrentFollowPosition()
		{
			// Pulls the followed point toward the world centre by the zoom-based ratio and drops
			// it to the ground. Example: target (10, 2, 0), centre at the origin and ratio 0.25
			// give (7.5, 0, 0).
			_currentFollowPosition = _followTarget.position + (_worldCenter - _followTarget.position) * _currentFollowRatioFromCenter;
			_currentFollowPosition.y = 0;
			// Also becomes the orbit centre, so gestures after following circle this point.
			_targetPosition = _currentFollowPosition;
		}

		private void MoveCameraToPosition(float lerpValue)
		{
			_isInDefaultPosition = false;
			CachedTransform.position = Vector3.Lerp(_startCameraFromPosition, _destinationCameraPosition, lerpValue);
			// The end rotation is recomputed each step from the current position, so the camera
			// keeps facing LookAt while it travels.
			CachedTransform.rotation = Quaternion.Lerp(_startCameraFromRotation, Quaternion.LookRotation(_targetPosition - transform.position), lerpValue);

			CameraPositionUpdate.Dispatch();
		}

        private void MoveCameraToDefaultPosition(float lerpValue)
        {
			_isInDefaultPosition = false;
			CachedTransform.position = Vector3.Lerp(_startCameraFromPosition, DefaultCameraPosition, lerpValue);
			// Starts from facing the look-at point and blends to the original rotation, so at 1
			// the pose matches SnapToDefaultPosition's.
			CachedTransform.rotation = Quaternion.Lerp(Quaternion.LookRotation(_targetPosition - CachedTransform.position), _originalCameraRotation, lerpValue);
			_mainCamera.fieldOfView = Mathf.Lerp(_fromFOVAnimationValue, _defaultFOV, lerpValue);
            CameraPositionUpdate.Dispatch();
        }

        private void ChangeCameraFOV(float lerpValue)
        {
			_isInDefaultPosition = false;
			// The tween passes the field-of-view value itself, not a 0..1 factor.
			_mainCamera.fieldOfView = lerpValue;
            CameraPositionUpdate.Dispatch();
        }
	}
}
