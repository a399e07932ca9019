/*
 * Holds the main, 3D-effects and UI cameras passed in through SetCamera, and each frame copies the
 * main camera's field of view onto the effects camera so that effects stay matched to the scene
 * during zooms.
 */
using UnityEngine;


namespace BoardKings.GameCamera
{
	public class RootCameraController : MonoBehaviour, IRootCameraController
	{
		public Camera MainCamera { get; private set; }
		public Camera Camera3DEffects { get; private set; }
		public Camera MainUICamera { get; private set; }

		[SerializeField, Tooltip("What is the default depth to place 3D UI effect at, relative to the effect camera")]
		private float _defaultEffectDistance = 25.0f;

		public float DefaultEffectDistance { get { return _defaultEffectDistance; } }

		public Vector3 GetCanvasWorldPosition(RectTransform canvasPosition, float distanceFromMainCamera)
		{
			var temp = MainUICamera.WorldToScreenPoint(canvasPosition.position);
			// Projects the UI element to the screen through the UI camera, then back into the
			// world at the given depth in front of the main camera.
			return MainCamera.ScreenToWorldPoint(new Vector3(temp.x, temp.y, distanceFromMainCamera));
		}

		public void SetCamera(Camera mainCamera, Camera camera3DEffects, Camera mainUiCamera)
		{
			MainCamera = mainCamera;
			Camera3DEffects = camera3DEffects;
			MainUICamera = mainUiCamera;
		}

		private void Update()
		{
			if (MainCamera != null)
			{
				// Runs only once SetCamera has supplied a main camera, and expects an effects
				// camera with it.
				Camera3DEffects.fieldOfView = MainCamera.fieldOfView;
			}
		}
	}
}
