/*
 * Keeps the scene's main camera object and a prefab of an alternative camera. Awake reads the main
 * and UI-effect cameras from the scene camera's IGameCameraView component and passes them, with
 * the UI camera, to RootCamera. EnableMaxCamera destroys the scene camera, instantiates the prefab
 * under this object, and repeats the same read and handoff, so RootCamera always receives the
 * cameras of the active view.
 */
using UnityEngine;
using strange.extensions.mediation.impl;
using BoardKings.MaxCamera;
using BoardKings.Game.FeatureFlags;

namespace BoardKings.GameCamera
{
    public class GameCameraSelectorView : View
    {
        [SerializeField]
        GameObject _mainCameraObject;//IGameCameraView
        [SerializeField]
        Camera _uiEffectCamera;//IGameCameraView
        [SerializeField]
        Camera _uiCamera;
        [SerializeField]
        GameObject _maxCamera;
        [SerializeField]
        RootCamera _rootCameraController;

        Camera _mainCamera;

        protected override void Awake()
        {
            base.Awake();
            SaveCameraComponent(_mainCameraObject);
            _rootCameraController.SetCamera(_mainCamera, _uiEffectCamera, _uiCamera);
        }

        public void EnableMaxCamera()
        {
            // Unity's Destroy takes effect at the end of the frame, while the new camera is read
            // and registered straight away.
            Destroy(_mainCameraObject);
            GameObject camera = (GameObject)Instantiate(_maxCamera);
            camera.transform.parent = this.transform;
            SaveCameraComponent(camera);
            _rootCameraController.SetCamera(_mainCamera, _uiEffectCamera, _uiCamera);
        }

        public Camera GetCamera()
        {
            return _mainCamera;
        }

        private void SaveCameraComponent(GameObject cameraObject)
        {
            // Also replaces the serialized _uiEffectCamera with the UI camera the view reports, so
            // both fields follow the active camera object.
            IGameCameraView boardKingsCamera = cameraObject.GetComponent<IGameCameraView>();
            _mainCamera = boardKingsCamera.GetMainCamera();
            _uiEffectCamera = boardKingsCamera.GetUICamera();
        }
    }
}
