/*
 * Exposes the main UI canvas and its graphic raycasters, and converts positions between world
 * space and that canvas.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.UICanvas
{
	public interface IMainUICanvas
	{
		Canvas Canvas { get; }

		GraphicRaycaster[] GraphicRaycasters { get; }

		Vector3 GetCanvasPosition(Camera viewPortCamera, Vector3 WorldPosition);

		Vector3 GetCanvasWorldPosition(RectTransform canvasPosition, float distanceFromMainCamera);
	}
}
