/*
 * Holds the game's cameras and keeps the static MainGameCamera pointed at whichever camera
 * currently shows the game. Each LateUpdate copies that camera's field of view to the 3D effects
 * camera, and when position, rotation or field of view changes, it dispatches the service's
 * CameraPositionUpdated. Transitions hand MainGameCamera to a dedicated transition camera, animate
 * it from one camera to another, then hand it to the target. Initialize must supply the service
 * before LateUpdate runs with a camera set; the mediator does this at PostConstruct.
 */
using UnityEngine;
using System.Collections;
using strange.extensions.context.api;
using strange.extensions.mediation.impl;
using BoardKings.Utils;
using BoardKings.Board;
using System;
using MideRel.Utils;
using BoardKings.GameCamera.Data;
using BoardKings.Stickerbook.UI;

namespace  BoardKings.GameCamera
{
    public class RootCamera : View, IRootCameraController, ICameraTransitioner
    {
        const float MAXIMUM_CAMERA_NO_SCALE_RATIO = 0.53f;
        /// <summary>
        /// Static, so other code can read the current game camera without a reference; OnDestroy
        /// clears it.
        /// </summary>
        public static Camera MainGameCamera;
        /// <summary>
        /// Static like MainGameCamera, so all instances share the last recorded pose, and it
        /// outlives a destroyed instance.
        /// </summary>
        static Vector3 _previousCameraPosition;
        static Quaternion _previousRotation;
        static float _previousFOV;
        [SerializeField] Camera _mainCamera;
        [SerializeField] Camera _uiEffectCamera;
        [SerializeField] Camera _uiCamera;
        [SerializeField] Camera _uiCameraDepth2;
        [SerializeField] Camera _transitionCamera;
        [SerializeField] Camera _stickerbookCamera;
        [SerializeField] StickerScratchCamera _stickerbookScratchCamera;
        [Tooltip("What is the default depth to place 3D UI effect at, relative to the effect camera")]
        [SerializeField] float _defaultEffectDistance = 25;

        Transform _originalParent;
        IGameCameraService _gameCameraService;

        public Camera MainCamera
        {
            get { return _mainCamera; }
        }

        public Camera Camera3DEffects
        {
            get { return _uiEffectCamera; }
        }

        public Camera MainUICamera
        {
            get { return _uiCamera; }
        }

        public Camera OnTopUICamera
        {
            get { return _uiCameraDepth2; }
        }

        public StickerScratchCamera StickerScratchCamera
        {
            get { return _stickerbookScratchCamera; }
        }

        public float DefaultEffectDistance
        {
            get { return _defaultEffectDistance; }
        }

        public float MaxCameraNoScaleRatio
        {
            get { return MAXIMUM_CAMERA_NO_SCALE_RATIO; }
        }

        protected override void Awake()
        {
            base.Awake();
            // Remembered so ResetCameraParent can undo ReparentCamera.
            _originalParent = transform.parent;
            MainGameCamera = _mainCamera;
        }

        void LateUpdate()
        {     
            if (MainGameCamera == null)
            {
                return;
            }

            // Keeps effects drawn by the effects camera at the same perspective as the game view.
            _uiEffectCamera.fieldOfView = MainGameCamera.fieldOfView;

            // Exact comparisons: any change, however small, triggers one dispatch and then becomes
            // the new baseline.
            if (!MainGameCamera.transform.position.Equals(_previousCameraPosition) || !MainGameCamera.transform.rotation.Equals(_previousRotation) || MainGameCamera.fieldOfView != _previousFOV)
            {
                _gameCameraService.CameraPositionUpdated.Dispatch();
                _previousCameraPosition = MainGameCamera.transform.position;
                _previousRotation = MainGameCamera.transform.rotation;
                _previousFOV = MainGameCamera.fieldOfView;
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            MainGameCamera = null;
        }

        public void Initialize(IGameCameraService gameCameraService)
        {
            _gameCameraService = gameCameraService;
        }

        /// <summary>
        /// Replaces only these three cameras; the second UI, transition and sticker book cameras
        /// keep their scene values.
        /// </summary>
        public void SetCamera(Camera mainCamera, Camera camera3DEffects, Camera mainUiCamera)
        {
            _mainCamera = mainCamera;
            _uiEffectCamera = camera3DEffects;
            _uiCamera = mainUiCamera;
            MainGameCamera = mainCamera;
        }

        public Vector3 GetCanvasWorldPosition(RectTransform canvasPosition, float distanceFromMainCamera)
        {
            // Projects the UI element to the screen with the UI camera, then back into the world
            // with the main camera. With a distance of 25, for example, the point lands at depth
            // 25 in front of the main camera, under the same pixel.
            Vector3 screenPoint = this.MainUICamera.WorldToScreenPoint(canvasPosition.position);
            return MainCamera.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, distanceFromMainCamera));            
        }

        public float GetCameraAspectRatio()
        {
            // Aspect comes from the UI camera, not the main camera.
            return MainUICamera.aspect;
        }

        public void ReparentCamera(Transform newParent)
        {
            this.transform.parent = newParent;
        }

        public void ResetCameraParent()
        {
            this.transform.parent = _originalParent;
        }

        public Coroutine Transition(AnimationCurve CurveEase, float processDuration, Camera fromCamera, Camera targetCamera)
        {
            // Runs on the shared helper object; callers can yield on the returned Coroutine to
            // wait for the transition to finish.
            return JBMonoHelper.HelperGameObject.StartCoroutine(InnerTransition(CurveEase, processDuration, fromCamera, 
                targetCamera));
        }

        public Coroutine TransitionMainTo(AnimationCurve CurveEase, float processDuration, Camera toCamera)
        {
            return JBMonoHelper.HelperGameObject.StartCoroutine(InnerTransition(CurveEase, processDuration, 
                _mainCamera, toCamera));
        }

        public Coroutine TransitionMainFrom(AnimationCurve CurveEase, float processDuration, Camera fromCamera)
        {
            return JBMonoHelper.HelperGameObject.StartCoroutine(InnerTransition(CurveEase, processDuration, 
                fromCamera, _mainCamera));
        }

        public void ToggleStickerBook(bool on)
        {
            GameObjectUtils.SafeSetActive(_stickerbookCamera.gameObject, on);
        }

        IEnumerator InnerTransition(AnimationCurve CurveEase, float processDuration, Camera fromCamera, Camera targetCamera)
        {
            // The transition camera takes over the source's pose, field of view and depth, so the
            // view starts from the same picture.
            SyncCameras(fromCamera, _transitionCamera);
            _transitionCamera.enabled = true;
            // LateUpdate now tracks the transition camera, so position updates keep firing during
            // the move.
            MainGameCamera = _transitionCamera;
            fromCamera.enabled = false;
            Vector3 posStart = _transitionCamera.transform.position;
            Quaternion rotStart = _transitionCamera.transform.rotation;
            float fovStart = _transitionCamera.fieldOfView;

            // The target's transform is read at every step, so a moving target is followed.
            // Example: with the curve at 0.5 and fields of view of 60 and 40, the camera sits
            // halfway and shows 50.
            yield return StartCoroutine(ToolAnimations.EvalueteValue(processDuration, (progress2) =>
                {
                    var newProgress = CurveEase.Evaluate(progress2);
                    _transitionCamera.transform.position = Vector3.Lerp(posStart, targetCamera.transform.position, newProgress);
                    _transitionCamera.transform.rotation = Quaternion.Lerp(rotStart, targetCamera.transform.rotation, newProgress);
                    _transitionCamera.fieldOfView = Mathf.Lerp(fovStart, targetCamera.fieldOfView, newProgress);
                }
            ));

            targetCamera.enabled = true;
            _transitionCamera.enabled = false;
            MainGameCamera = targetCamera;
            // Hands the final pose to the target, along with the depth carried over from the
            // source camera.
            SyncCameras(_transitionCamera, targetCamera);
        }

        void SyncCameras(Camera syncFromCam, Camera syncToCam)
        {
            syncToCam.transform.position = syncFromCam.transform.position;
            syncToCam.transform.rotation = syncFromCam.transform.rotation;
            syncToCam.fieldOfView = syncFromCam.fieldOfView;
            syncToCam.depth = syncFromCam.depth;
        }
    }
}
