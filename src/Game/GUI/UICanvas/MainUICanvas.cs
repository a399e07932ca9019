/*
 * Converts points between a world camera, this canvas and the main camera. The Canvas and its
 * RectTransform are looked up once on first use and then cached. GetCanvasPosition maps a world
 * point into canvas units with the origin at the canvas centre. GetCanvasWorldPosition goes the
 * other way: it takes a canvas element's screen position through the serialized UI camera and
 * turns it back into a world point through Camera.main.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.UICanvas
{
	[RequireComponent(typeof(Canvas))]
	public class MainUICanvas : MonoBehaviour, IMainUICanvas
	{
		private Canvas _canvas;
		private RectTransform _canvasRectTransform;

		[SerializeField] protected Camera _UICamera;

		public Canvas Canvas
		{
			get
			{
				if (_canvas == null)
				{
					_canvas = GetComponent<Canvas>();
				}
				return _canvas;
			}
		}

		public GraphicRaycaster[] GraphicRaycasters
		{
			get { return GetComponentsInChildren<GraphicRaycaster>(true); }
		}

		public Vector3 GetCanvasPosition(Camera viewPortCamera, Vector3 WorldPosition)
		{
			Vector2 viewportPosition = (Vector2)viewPortCamera.WorldToViewportPoint(WorldPosition);
			Vector2 halfCanvasSizeDeltaTVector2 = new Vector2(CanvasRectTransform.sizeDelta.x, CanvasRectTransform.sizeDelta.y) * 0.5f;
			// The viewport position (0..1 on each axis) is scaled by the canvas size and then
			// shifted by half that size, so the canvas centre becomes the origin. Example:
			// sizeDelta 1080x1920 and viewport (0.5, 0.25) give (540, 480); subtracting (540, 960)
			// returns (0, -480).
			Vector2 canvasPosition = new Vector2(viewportPosition.x * CanvasRectTransform.sizeDelta.x,viewportPosition.y * CanvasRectTransform.sizeDelta.y);
			return canvasPosition - halfCanvasSizeDeltaTVector2;
		}
		
		public Vector3 GetCanvasWorldPosition(RectTransform canvasPosition, float distanceFromMainCamera)
		{
			// _UICamera must be assigned in the inspector. The element's screen point is projected
			// back at the given depth in front of the main camera.
			Vector3 canvasScreenPosition = _UICamera.WorldToScreenPoint(canvasPosition.position);
			return Camera.main.ScreenToWorldPoint(new Vector3(canvasScreenPosition.x, canvasScreenPosition.y, distanceFromMainCamera));
		}

		private RectTransform CanvasRectTransform
		{
			get
			{
				if (_canvasRectTransform == null)
				{
					_canvasRectTransform = Canvas.GetComponent<RectTransform>();
				}
				return _canvasRectTransform;
			}
		}
	}
}
