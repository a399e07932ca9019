/*
 * Maps a game object to a screen point in pixels. A UI element is placed at the centre of its
 * rectangle, and the camera used depends on its canvas. The result is null only when no camera is
 * available or when the point lies behind the camera.
 */
using UnityEngine;

namespace JaldeLia.TestingAutomation.Queries
{
    public static class ScreenPositioningUtil
    {
        /// <summary>
        /// Screen position of the object's centre: a UI element's through its canvas, any other through the main camera.
        /// Null when no camera sees it.
        /// </summary>
        public static Vector2? FindScreenPosition(GameObject gameObject)
        {
            Vector3 worldPosition = gameObject.transform.position;
            Camera cameraToUse = Camera.main;

            var rectTransform = gameObject.GetComponent<RectTransform>();
            if (rectTransform != null)
            {
                var worldCorners = new Vector3[4];
                rectTransform.GetWorldCorners(worldCorners);
                // The corners run bottom-left, top-left, top-right, bottom-right, so corners 0 and
                // 2 are opposite. For example, (100,50) and (300,150) give a centre of (200,100).
                worldPosition = (worldCorners[0] + worldCorners[2]) * 0.5f;

                Canvas canvas = rectTransform.GetComponentInParent<Canvas>();
                if (canvas != null)
                {
                    // An overlay canvas's world corners are already in screen pixels, so no
                    // projection is needed.
                    if (canvas.renderMode == RenderMode.ScreenSpaceOverlay)
                    {
                        return new Vector2(worldPosition.x, worldPosition.y);
                    }
                    // Otherwise the canvas's camera, when one is set, replaces the main camera.
                    if (canvas.worldCamera != null)
                    {
                        cameraToUse = canvas.worldCamera;
                    }
                }
            }

            if (cameraToUse == null)
            {
                return null;
            }

            Vector3 screenPosition = cameraToUse.WorldToScreenPoint(worldPosition);
            // A negative z means the point is behind the camera. Points beyond the edges of the
            // screen are still returned.
            if (screenPosition.z < 0f)
            {
                return null;
            }
            return new Vector2(screenPosition.x, screenPosition.y);
        }
    }
}
