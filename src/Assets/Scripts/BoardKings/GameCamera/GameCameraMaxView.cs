/*
 * Runs a board-game camera with three states: UserFree, where touch or mouse pans slide the camera
 * holder over the board; UserZoom, where a follower trails a player and a target point is steered
 * between the board center and that follower; and Cinematic, where Update does nothing. Pans and
 * scripted moves act on the camera holder, and outside Cinematic the field of view is recomputed
 * from distance every frame. Ending a pan checks how far the view has drifted from the board and,
 * if too far, runs an eased move back. The injected Initialize must run before
 * Initialize(worldCenter, ...), because the latter dispatches signals the former creates, and
 * Update stays idle until the latter runs.
 */
using strange.extensions.signal.impl;
using UnityEngine;
using System.Collections;
using System;
using MideRel.Utils;
using BoardKings.MaxCamera;
using MideRel.Extensions;

namespace BoardKings.GameCamera
{
    public class GameCameraMaxView : strange.extensions.mediation.impl.View, IGameCameraView
    {
        /// <summary>
        /// Seconds for a scripted move when no duration is given.
        /// </summary>
        private const float DEAFAULT_MOVE_TO_TIME = 1f;

        #region General Fields
        [SerializeField]
        CameraMaxData _cameraMaxData;
        [SerializeField]
        Camera _uiCamera;
        /// <summary>
        /// Maps closeness (1 minus the x of GetNormalizedDistance) to how far the zoom target moves
        /// from the board center toward the follower.
        /// </summary>
        [SerializeField]
        AnimationCurve _followPlayerCorectionMove;
        /// <summary>
        /// Maps the same closeness to the fraction of YOffsetZoom that is added above the follower.
        /// </summary>
        [SerializeField]
        AnimationCurve _followPlayerCorectionUp;
        /// <summary>
        /// Easing applied to the time ratio of a scripted move; its output is the blend value along
        /// the path.
        /// </summary>
        [SerializeField]
        AnimationCurve _easeOutInAnimation;

        /// <summary>
        /// Chosen by platform in the injected Initialize; its pan events drive StartPan, ProcessPan
        /// and FinishPan.
        /// </summary>
        ICameraMaxInput _inputController;

        CameraMaxStatesType _cameraState;

        Vector3 _boardCenter;

        bool _enableCameraMovement;
        bool _isPaning;
        bool _isInitialized;
        float _smoothedProgress;
        /// <summary>
        /// Fraction of MaxDistanceFromTarget used as the default camera distance from the board
        /// center.
        /// </summary>
        float _defaultDistanceRatio = 0.5f;

        Transform _player;
        /// <summary>
        /// Upper follow rates used when the camera is closest; both scale down toward 1 as the
        /// camera moves away.
        /// </summary>
        float _smootheMaxFollowMoveSpeed = 14f;
        float _smootheMaxFollowRotSpeed = 2f;
        #endregion
        #region Signal
        public Signal CameraPositionUpdate { get; private set; }
        public Signal CameraFinishedMove { get; private set; }
        public Signal CameraFinishedMoveToDefaultPosition { get; private set; }
        public Signal CameraFollowStopped { get; private set; }
        public bool IsFollowing { get; private set; }
        #endregion

        #region Initialize
        /// <summary>
        /// Called by the injection framework after construction; the signals are created here
        /// before anything can dispatch them.
        /// </summary>
        [PostConstruct]
        public void Initialize()
        {
            CameraPositionUpdate = new Signal();
            CameraFinishedMove = new Signal();
            CameraFinishedMoveToDefaultPosition = new Signal();
            CameraFollowStopped = new Signal();

			if (TargetPlatformHelper.CurrentDeploymentPlatform == TargetPlatformType.iOS || TargetPlatformHelper.CurrentDeploymentPlatform == TargetPlatformType.Facebook)
			{
				_inputController = new MaxMouseControl();
			}
			else
			{
				_inputController = new MaxTouchControl();
			}

			_inputController.StartPan.AddListener(StartPan);
			_inputController.ProcessPan.AddListener(ProcessPan);
			_inputController.FinishPan.AddListener(FinishPan);
		}

		/// <summary>
		/// The board center is set first because the default position is computed from it; the snap
		/// dispatches CameraFinishedMoveToDefaultPosition before the state and flags are set.
		/// </summary>
		public void Initialize(Vector3 worldCenter, int maxTileCount)
		{
            _boardCenter = worldCenter;
            SnapToDefaultPosition();
            _cameraState = CameraMaxStatesType.UserFree;
            _enableCameraMovement = true;
            _isInitialized = true;
        }

        #endregion

        #region CameraInputOptions
        public void EnableCameraMovement()
        {
            _enableCameraMovement = true;
        }

        /// <summary>
        /// An active pan is finished first so the board-distance correction still runs and
        /// _isPaning is cleared.
        /// </summary>
        public void DisableCameraMovement()
        {
            if (_isPaning)
                FinishPan();

            _enableCameraMovement = false;
        }
        #endregion
        #region Move Camera
        /// <summary>
        /// A null Duration falls back to one second; CameraFinishedMove fires when the coroutine
        /// ends.
        /// </summary>
        public void StartMoveCameraToPosition(Data.MoveCameraData moveCameraData)
        {
            float duration = DEAFAULT_MOVE_TO_TIME;
            if (moveCameraData.Duration != null)
                duration = moveCameraData.Duration.Value;

            StartMoveToPoint(moveCameraData.WorldPosition, moveCameraData.LookAt, () =>
            {
                CameraFinishedMove.Dispatch();
            }, duration);

        }

        public void StartAnimatingFOV(float fieldOfView, float? duration){}

        public void SnapCameraToPosition(Data.MoveCameraData moveCameraData)
        {
            SnapToPosition(moveCameraData.WorldPosition, moveCameraData.LookAt);
            CameraPositionUpdate.Dispatch();
        }

        /// <summary>
        /// The holder is detached from the follower first so follow motion cannot drag it during
        /// the move; the field of view is not animated here but follows distance in Update.
        /// </summary>
        public void StartMoveCameraToDefaultPositionAndFOV()
        {
            var cameraHolder = _cameraMaxData.cameraHolder;
            cameraHolder.parent = _cameraMaxData.defaultHolder;

            StartMoveToPoint(CalculateDefaultOutPoint(), _boardCenter, () =>
            {
                CameraFinishedMoveToDefaultPosition.Dispatch();
            }, DEAFAULT_MOVE_TO_TIME);
        }

        public void SnapToDefaultPosition()
        {
            SnapToPosition(CalculateDefaultOutPoint(), _boardCenter);
            CameraFinishedMoveToDefaultPosition.Dispatch();
        }

        /// <summary>
        /// Setting the parent keeps the holder's world pose; position and look rotation are then
        /// set directly, with no animation.
        /// </summary>
        public void SnapToPosition(Vector3 position, Vector3 lookAtPosition)
        {
            var cameraHolder = _cameraMaxData.cameraHolder;
            cameraHolder.parent = _cameraMaxData.defaultHolder;
            cameraHolder.position = position;
            cameraHolder.rotation = Quaternion.LookRotation(lookAtPosition - cameraHolder.position);
        }
        #endregion
        #region Follow Target
        /// <summary>
        /// target must be non-null, because switching to UserZoom reads its position and rotation
        /// at once.
        /// </summary>
        public void StartFollowTarget(Transform target)
        {
            _player = target;
            SetCameraModeToUserZoom();
        }

        public void SoftStopFollowingTarget() { }

        /// <summary>
        /// Only the state changes; Update then skips the follower and target work and recomputes
        /// the field of view from the board-plane distance.
        /// </summary>
        public void StopFollowingTarget()
        {
            _cameraState = CameraMaxStatesType.UserFree;
            CameraFollowStopped.Dispatch();
        }

        #endregion
        #region Various
        public void UpdateBoardSize(int tilesCount) { }

        public Camera GetMainCamera()
        {
            return _cameraMaxData.camera;
        }

        public Camera GetUICamera()
        {
            return _uiCamera;
        }
        #endregion
        #region Camera Movement Methods

        /// <summary>
        /// Input is polled only outside Cinematic and while movement is enabled, so pan callbacks
        /// run before the state's per-frame work.
        /// </summary>
        void Update()
        {
            if (_isInitialized == false)
            {
                return;
            }

            if (_cameraState != CameraMaxStatesType.Cinematic)
            {
                if (_enableCameraMovement)
                {
                    _inputController.ProcessInput();
                }
            }

            switch (_cameraState)
            {
                case CameraMaxStatesType.Cinematic:
                    {
                        break;
                    }
                case CameraMaxStatesType.UserFree:
                    {
                        LerpCameraParameters();
                        break;
                    }
                case CameraMaxStatesType.UserZoom:
                    {
                        // Order matters: the follower moves first, the target is placed from it,
                        // and then the holder aims at the target.
                        SmoothObjFollowPlayer();
                        MoveTargetToPosition();
                        RotateCameraTowardsTarget();
                        LerpCameraParameters();

                        CameraPositionUpdate.Dispatch();
                        break;
                    }
            }
        }

        #region Properties

        /// <summary>
        /// Mathf.Lerp clamps progress to 0..1, so these getters return values between each minimum
        /// and maximum damping setting.
        /// </summary>
        float GetRotationDump(float progress)
        {
            return Mathf.Lerp(_cameraMaxData.minDumpRot, _cameraMaxData.maxDumpRot, progress);
        }

        float GetZoomDump(float progress)
        {
            return Mathf.Lerp(_cameraMaxData.minDumpZoom, _cameraMaxData.maxDumpZoom, progress);
        }

        float GetPanDump(float progress)
        {
            return Mathf.Lerp(_cameraMaxData.minDumpPan, _cameraMaxData.maxDumpPan, progress);
        }
        #endregion
        #region Pan

        /// <summary>
        /// Cancels any running scripted move so it cannot fight the drag, and detaches the holder
        /// from the follower.
        /// </summary>
        void StartPan()
        {
            StopAllAnimations();
            SetCameraModeToFree();
            _isPaning = true;
        }

        void FinishPan()
        {
            StopAllAnimations();
            // Pulls the view back toward the board if the pan left it too far out.
            CheckForDistanceFromBoard();
            _isPaning = false;
        }

        void StopAllAnimations()
        {
            StopAllCoroutines();
        }

        void SetCameraModeToFree()
        {
            _cameraMaxData.cameraHolder.parent = _cameraMaxData.defaultHolder;
            _cameraState = CameraMaxStatesType.UserFree;
        }

        /// <summary>
        /// The follower is snapped to the player so smoothing starts from the player's pose. The
        /// state is set before CheckForFollow so that distance is measured to the target rather
        /// than to the board plane.
        /// </summary>
        void SetCameraModeToUserZoom()
        {
            _cameraMaxData.follower.position = _player.position;
            _cameraMaxData.follower.rotation = _player.rotation;

            MoveTargetToPosition();

            _cameraMaxData.camera.transform.parent = _cameraMaxData.cameraHolder;
            _cameraState = CameraMaxStatesType.UserZoom;

            CheckForFollow();
        }

        /// <summary>
        /// Parents the holder to the follower only when the zoom measure y is below startFollow, so
        /// a near camera rides along with the player; setting the parent keeps the world pose, so
        /// the camera does not jump.
        /// </summary>
        bool CheckForFollow()
        {
            bool isFollowing = false;
            if (GetNormalizedDistance().y < _cameraMaxData.startFollow)
            {
                isFollowing = true;
                _cameraMaxData.cameraHolder.parent = _cameraMaxData.follower;
            }
            else
            {
                isFollowing = false;
                _cameraMaxData.cameraHolder.parent = _cameraMaxData.defaultHolder;
            }

            IsFollowing = isFollowing;
            return isFollowing;
        }

        /// <summary>
        /// x is distance over MaxDistanceFromTarget, and y is distance rescaled between Min and
        /// Max; neither is clamped. For example, Min 10, Max 50 and distance 30 give x 0.6 and y
        /// 0.5. Distance is measured to the zoom target in UserZoom and Cinematic, and to the
        /// board-plane hit point in UserFree.
        /// </summary>
        Vector2 GetNormalizedDistance()
        {
            float distance = 0;
            Vector3 fromTarget = _cameraMaxData.cameraHolder.position;
            Vector3 fromBoard = _cameraMaxData.cameraHolder.position;

            if (_cameraState == CameraMaxStatesType.UserZoom)
            {
                distance = Vector3.Distance(fromTarget, _cameraMaxData.target.position);
            }

            if (_cameraState == CameraMaxStatesType.Cinematic)
            {
                distance = Vector3.Distance(fromTarget, _cameraMaxData.target.position);
            }

            if (_cameraState == CameraMaxStatesType.UserFree)
            {
                distance = Vector3.Distance(fromBoard, GetLookAtPlanePoint(_cameraMaxData.cameraHolder));
            }

            float t = distance / _cameraMaxData.MaxDistanceFromTarget;
            float inclLowerLimit = (distance - _cameraMaxData.MinDistanceFromTarget) / (_cameraMaxData.MaxDistanceFromTarget - _cameraMaxData.MinDistanceFromTarget);

            return new Vector2(t, inclLowerLimit);
        }

        /// <summary>
        /// Intersects the object's forward ray with the horizontal plane through the board center;
        /// when the ray is parallel or points away, it returns Vector3.zero.
        /// </summary>
        Vector3 GetLookAtPlanePoint(Transform lookingObj)
        {
            Vector3 result = Vector3.zero;
            Plane surfacePlane = new Plane(Vector3.up, _boardCenter);
            Ray surfaceRay = new Ray(lookingObj.position, lookingObj.forward);

            float enter = 0;
            if (surfacePlane.Raycast(surfaceRay, out enter))
            {
                result = surfaceRay.GetPoint(enter);
            }

            return result;
        }

        /// <summary>
        /// Rotating forward by -45 on X and then -45 on Y gives about (-0.5, 0.707, 0.5), which is
        /// up and diagonally back from the board; with MaxDistanceFromTarget 50 the point sits 25
        /// units from the center.
        /// </summary>
        Vector3 CalculateDefaultOutPoint()
        {
            Vector3 dir = Quaternion.Euler(-45, -45, 0) * Vector3.forward;
            Vector3 localBoardCenter = _boardCenter;
            return localBoardCenter + dir.normalized * _cameraMaxData.MaxDistanceFromTarget * _defaultDistanceRatio;
        }

        void RotateCameraTowardsTarget()
        {
            if (_cameraState == CameraMaxStatesType.UserZoom)
            {
                _cameraMaxData.cameraHolder.rotation = Quaternion.LookRotation(_cameraMaxData.target.position - _cameraMaxData.cameraHolder.position);
            }
        }

        void LerpCameraParameters()
        {
            if (_cameraState != CameraMaxStatesType.Cinematic)
            {
                _cameraMaxData.camera.fieldOfView = GetFov();
            }
        }

        /// <summary>
        /// progress is 1 - y, so nearer cameras move toward inFov through fovCorection; for
        /// example, y 0.25 evaluates the curve at 0.75.
        /// </summary>
        float GetFov()
        {
            float progress = 1 - GetNormalizedDistance().y;
            return Mathf.Lerp(_cameraMaxData.outFov, _cameraMaxData.inFov, _cameraMaxData.fovCorection.Evaluate(progress));
        }

        void CheckForDistanceFromBoard()
        {
            var minDistance = AllowedDistanceFromBoard();
            if (Vector3.Distance(GetLookAtPlanePoint(_cameraMaxData.cameraHolder), _boardCenter) > minDistance)
            {
                MoveCameraToBoard();
            }
        }

        /// <summary>
        /// The allowed radius shrinks as the camera pulls back: with maxDistanceFromBoardCenter 20
        /// and x 0.6 it is 8, and because Mathf.Lerp clamps, it is 0 at or beyond
        /// MaxDistanceFromTarget.
        /// </summary>
        float AllowedDistanceFromBoard()
        {
            return Mathf.Lerp(0, _cameraMaxData.maxDistanceFromBoardCenter, 1 - GetNormalizedDistance().x);
        }


        #region MoveCameraToBoard
        /// <summary>
        /// Moves the look-at point onto the allowed radius along its current direction from the
        /// center, then keeps the holder's offset from that point so the viewing angle and distance
        /// are kept.
        /// </summary>
        void MoveCameraToBoard()
        {
            var cameraHolder = _cameraMaxData.cameraHolder;

            Vector3 lookAtPoint = GetLookAtPlanePoint(cameraHolder);

            float allowedDistance = AllowedDistanceFromBoard();
            Vector3 newPoint = _boardCenter + (lookAtPoint - _boardCenter).normalized * allowedDistance;

            Vector3 directionVector = (cameraHolder.position - lookAtPoint).normalized;
            var distanceFromLookToHolder = Vector3.Distance(lookAtPoint, cameraHolder.position);

            Vector3 endPoint = newPoint + directionVector * distanceFromLookToHolder;

            StartMoveToPoint(endPoint);
        }
        #endregion
        #region MoveTargetToPosition
        /// <summary>
        /// Places the zoom target between the board center and a raised follower position; the two
        /// curves decide, from closeness 1 - x, how far toward the follower and how high.
        /// </summary>
        private void MoveTargetToPosition()
        {
            float progress = 1 - GetNormalizedDistance().x;
            var moveEffectivness = _followPlayerCorectionMove.Evaluate(progress);
            var verticalEffectivness = _followPlayerCorectionUp.Evaluate(progress);

            _smoothedProgress = Mathf.Lerp(_smoothedProgress, moveEffectivness, 1f);
            var verticalOfsset = Vector3.up * Mathf.Lerp(0, _cameraMaxData.YOffsetZoom, verticalEffectivness);
            Vector3 endPointTo = _cameraMaxData.follower.position + verticalOfsset;
            Vector3 calculatedPosition = Vector3.Lerp(_boardCenter, endPointTo, _smoothedProgress);

            _cameraMaxData.target.position = calculatedPosition;
        }

        /// <summary>
        /// Each frame the follower closes a fraction, deltaTime times the rate, of its gap to the
        /// player; the rate runs from 1 when far to the maximum speeds when close, so zoomed-in
        /// views track more tightly.
        /// </summary>
        void SmoothObjFollowPlayer()
        {
            Transform followTarget = _cameraMaxData.follower;

            float progress = 1 - GetNormalizedDistance().x;
            float maxAllowedMoveSpeed = Mathf.Lerp(1, _smootheMaxFollowMoveSpeed, progress);
            float maxAllowedRotSpeed = Mathf.Lerp(1, _smootheMaxFollowRotSpeed, progress);

            followTarget.position = Vector3.Lerp(followTarget.position, _player.transform.position, Time.deltaTime * maxAllowedMoveSpeed);
            followTarget.rotation = Quaternion.Lerp(followTarget.rotation, _player.transform.rotation, Time.deltaTime * maxAllowedRotSpeed);
        }

        #endregion
        #endregion
        #endregion
        #region Inputs methods
        /// <summary>
        /// The screen delta is scaled by damping from y. Vertical drag moves along the camera's
        /// flattened forward, and horizontal drag moves along Cross(forward, up), which points left
        /// in Unity's left-handed axes. If the camera looks straight down, the flattened forward is
        /// zero and the pan does nothing.
        /// </summary>
        void ProcessPan(Vector2 prevPos, Vector2 currentPos)
        {
            float dump = GetPanDump(GetNormalizedDistance().y);
            float deltaY = (prevPos.y - currentPos.y) * dump;
            float deltaX = (prevPos.x - currentPos.x) * -dump;
            Vector3 left3d = _cameraMaxData.cameraHolder.forward;
            left3d.y = 0;
            left3d = left3d.normalized;

            Vector3 left = Vector3.Cross(left3d, Vector3.up).normalized;
            _cameraMaxData.cameraHolder.position += left3d * deltaY + left * deltaX;
            CameraPositionUpdate.Dispatch();
        }
        #endregion
        #region MoveCameraToPoint
        /// <summary>
        /// The control point is the midpoint of the holder's current position and the end point.
        /// </summary>
        void StartMoveToPoint(Vector3 endPoint, Vector3? LookAtPoint = null, Action callback = null, float duration = DEAFAULT_MOVE_TO_TIME)
        {
            var cameraHolder = _cameraMaxData.cameraHolder;

            Vector3 middlePoint = GetCPoint(cameraHolder.position, endPoint);
            StartCoroutine(MoveCameraCoroutine(cameraHolder, endPoint, middlePoint, LookAtPoint, duration, callback));
        }

        /// <summary>
        /// Time advances by deltaTime once per frame end; after the loop the holder snaps exactly
        /// to the target, so a zero or negative duration jumps at once. Rotation blends from the
        /// start rotation toward a look rotation recomputed from the current position at each step.
        /// </summary>
        IEnumerator MoveCameraCoroutine(Transform cameraObj, Vector3 target, Vector3 middlePoint, Vector3? lookAtPoint, float duration, Action callback = null)
        {
            Vector3 startPoint = cameraObj.position;
            Quaternion startRotation = cameraObj.rotation;
            float time = 0f;

            while (time < duration)
            {

                float ratio = time / duration;
                float easeValue = _easeOutInAnimation.Evaluate(ratio);
                cameraObj.position = CalcABCPosition(startPoint, target, middlePoint, easeValue);

                if (lookAtPoint != null)
                    cameraObj.rotation = CalcABCRotation(startRotation, cameraObj.position, lookAtPoint.Value, easeValue);

                CameraPositionUpdate.Dispatch();
                time += Time.deltaTime;

                yield return new WaitForEndOfFrame();
            }

            cameraObj.position = target;

            if (lookAtPoint != null)
                cameraObj.rotation = Quaternion.LookRotation(lookAtPoint.Value - cameraObj.position);

            CameraPositionUpdate.Dispatch();
            callback.SafeInvoke();
        }

        /// <summary>
        /// A quadratic Bezier built from repeated lerps with control c. With c at the midpoint, as
        /// GetCPoint supplies, the result equals Vector3.Lerp(a, b, t), so the path is straight and
        /// only the ease curve shapes the speed.
        /// </summary>
        static Vector3 CalcABCPosition(Vector3 a, Vector3 b, Vector3 c, float lerpValue)
        {
            Vector3 ac = Vector3.Lerp(a, c, lerpValue);
            Vector3 cb = Vector3.Lerp(c, b, lerpValue);
            return Vector3.Lerp(ac, cb, lerpValue);
        }

        static Quaternion CalcABCRotation(Quaternion ARotation, Vector3 CurrentPosition, Vector3 lookAtTarget, float progress)
        {
            Quaternion BRotation = Quaternion.LookRotation(lookAtTarget - CurrentPosition);
            return Quaternion.Lerp(ARotation, BRotation, progress);
        }

        Vector3 GetCPoint(Vector3 a, Vector3 b)
        {
            return CalculateCAvarege(a, b);
        }

        Vector3 CalculateCAvaregeYAtZero(Vector3 a, Vector3 b)
        {
            return Vector3.up * ((a.y + b.y) / 2);
        }

        public Vector3 CalculateCAvarege(Vector3 a, Vector3 b)
        {
            return (a + b) / 2;
        }

        #endregion
    }

}
