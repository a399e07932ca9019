/*
 * Contract for the root camera rig, extending ICameraTransitioner: it exposes the main,
 * 3D-effects, UI and sticker-scratch cameras, converts canvas positions to world points, and
 * reparents the camera.
 */
using BoardKings.Stickerbook.UI;
using UnityEngine;

namespace BoardKings.GameCamera
{
	public interface IRootCameraController : ICameraTransitioner
	{
		Camera MainCamera { get; }
		Camera Camera3DEffects { get; }
		Camera MainUICamera { get; }
		StickerScratchCamera StickerScratchCamera { get; }
		float DefaultEffectDistance { get; }
		float MaxCameraNoScaleRatio { get; }

		Vector3 GetCanvasWorldPosition(RectTransform canvasPosition, float distanceFromMainCamera);
		float GetCameraAspectRatio();
		void ReparentCamera(Transform newParent);
		void ResetCameraParent();
		void ToggleStickerBook(bool on);
	}
}
