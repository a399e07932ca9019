// Stand-in for Unity's engine (UnityEngine.UI): CanvasScaler, GraphicRaycaster (hits the graphics under a screen point), Shadow and Outline.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(Canvas))]
    public class CanvasScaler : UIBehaviour
    {
        float m_ScaleFactor = 1f;
        public Vector2 referenceResolution { get; set; } = new Vector2(800f, 600f);
        public float scaleFactor
        {
            get { return m_ScaleFactor; }
            set { m_ScaleFactor = Mathf.Max(0.01f, value); var canvas = GetComponent<Canvas>(); if (canvas != null) canvas.scaleFactor = m_ScaleFactor; }
        }
    }

    [RequireComponent(typeof(Canvas))]
    public class GraphicRaycaster : BaseRaycaster
    {
        public override Camera eventCamera
        {
            get
            {
                var canvas = GetComponent<Canvas>();
                if (canvas == null || canvas.renderMode == RenderMode.ScreenSpaceOverlay) return null;
                return canvas.worldCamera != null ? canvas.worldCamera : Camera.main;
            }
        }

        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            var canvas = GetComponent<Canvas>();
            if (canvas != null) canvas.UpdateOverlayRect();
            var camera = eventCamera;
            var hits = new List<RaycastResult>();
            foreach (var graphic in GetComponentsInChildren<Graphic>())
            {
                if (!graphic.raycastTarget || !graphic.isActiveAndEnabled || graphic.rectTransform == null) continue;
                if (!RectTransformUtility.RectangleContainsScreenPoint(graphic.rectTransform, eventData.position, camera)) continue;
                bool blocked = false;
                foreach (var filter in graphic.GetComponents<ICanvasRaycastFilter>())
                    if (filter is Behaviour b && b.enabled && !filter.IsRaycastLocationValid(eventData.position, camera)) blocked = true;
                if (blocked) continue;
                hits.Add(new RaycastResult { gameObject = graphic.gameObject, module = this, screenPosition = eventData.position });
            }
            // Hits come in reverse hierarchy order, each with only gameObject, module and
            // screenPosition set; Unity's raycaster sorts by depth and also fills the distance,
            // depth and sorting fields.
            hits.Reverse();
            resultAppendList.AddRange(hits);
        }
    }

    public class Shadow : UIBehaviour
    {
        public Color effectColor { get; set; } = new Color(0f, 0f, 0f, 0.5f);
        public Vector2 effectDistance { get; set; } = new Vector2(1f, -1f);
    }

    public class Outline : Shadow { }
}
