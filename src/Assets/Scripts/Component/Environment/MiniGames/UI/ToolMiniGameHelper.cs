/*
 * Static helpers that place UI over world objects. One copies a camera's position, rotation and
 * field of view into a new GameObject. Another maps a world point through the main camera's
 * viewport into canvas coordinates centred on the canvas. A coroutine applies that mapping to a
 * RectTransform every frame.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

namespace MiniGames.Tool
{
    public class ToolMiniGameHelper : MonoBehaviour
    {
        /// <summary>
        /// Only position, rotation and field of view are copied; other camera settings keep the new
        /// component's defaults. The new object is not parented, so the caller must destroy it.
        /// </summary>
        public static Camera CreateNewCamera(Camera camera)
        {
            GameObject go = new GameObject("Transition Camera");
            Camera resultCamera = go.AddComponent<Camera>();
            
            resultCamera.transform.position = camera.transform.position;
            resultCamera.transform.rotation = camera.transform.rotation;
            resultCamera.fieldOfView = camera.fieldOfView;

            return resultCamera;
        }

        public static Vector2 WorldPosToUi(Vector3 worldPosition, float canvasScaleFactor, RectTransform canvasRectTransform)
        {
            Vector2 ViewportPosition = Camera.main.WorldToViewportPoint(worldPosition);
            // Viewport coordinates run from 0 to 1 from the bottom-left corner. Scaling by the
            // canvas size and subtracting half of it gives a position relative to the canvas
            // centre. For example, on a 1920x1080 canvas, viewport (0.5, 0.5) maps to (0, 0) and
            // viewport (1, 1) maps to (960, 540).
            Vector2 Offset = new Vector2(canvasRectTransform.sizeDelta.x, canvasRectTransform.sizeDelta.y)*0.5f;
            Vector2 Resultant = new Vector2(ViewportPosition.x * canvasRectTransform.sizeDelta.x, ViewportPosition.y * canvasRectTransform.sizeDelta.y);
            return Resultant - Offset;
        }
        
        public static IEnumerator UpdateUiPos(RectTransform rt, Transform worldPoint, float canvasScaleFactor, RectTransform canvasRectTransform)
        {
            // The loop never ends by itself, so the caller must keep the returned Coroutine and
            // stop it.
            while (true)
            {
                if (worldPoint != null)
                {
                    rt.anchoredPosition = WorldPosToUi(worldPoint.position, canvasScaleFactor, canvasRectTransform);
                }
                else
                {
                    // If the tracked transform is gone, the element is pinned to where the world
                    // origin appears on screen.
                    rt.anchoredPosition = WorldPosToUi(Vector3.zero, canvasScaleFactor, canvasRectTransform);
                }
                yield return null;
            }
        }
    }
}
