// Stand-in for Unity's engine (UnityEngine.UI): ScrollRect moves its content by the drags the host delivers and keeps a velocity with inertia.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IScrollHandler
    {
        const float DecelerationRate = 0.135f;
        bool m_Dragging;
        Vector2 m_PrevPosition;

        public RectTransform content { get; set; }
        public bool horizontal { get; set; } = true;
        public bool vertical { get; set; } = true;
        public bool inertia { get; set; } = true;
        public Vector2 velocity { get; set; }

        public void StopMovement() { velocity = Vector2.zero; }

        // 1: the content's top shows (not scrolled), 0: its bottom shows; the view's own rect is the viewport.
        public float verticalNormalizedPosition
        {
            get
            {
                float hidden = HiddenHeight();
                return hidden <= 0f ? 1f : Mathf.Clamp01(1f - content.anchoredPosition.y / hidden);
            }
            set
            {
                if (content == null) return;
                float hidden = Mathf.Max(0f, HiddenHeight());
                content.anchoredPosition = new Vector2(content.anchoredPosition.x, (1f - Mathf.Clamp01(value)) * hidden);
            }
        }

        float HiddenHeight()
        {
            if (content == null) return 0f;
            var viewport = transform as RectTransform;
            return content.rect.height - (viewport != null ? viewport.rect.height : 0f);
        }

        /// <summary>
        /// Unlike Unity's ScrollRect, whose default Elastic movement type pulls the content back
        /// inside the viewport, this stub has no movement type and moves the content without limit.
        /// </summary>
        void Move(Vector2 delta)
        {
            if (content == null) return;
            if (!horizontal) delta.x = 0f;
            if (!vertical) delta.y = 0f;
            content.anchoredPosition += delta;
        }

        public virtual void OnInitializePotentialDrag(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left) velocity = Vector2.zero;
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive()) return;
            m_Dragging = true;
            if (content != null) m_PrevPosition = content.anchoredPosition;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!m_Dragging || eventData.button != PointerEventData.InputButton.Left || !IsActive()) return;
            // This stub adds the raw screen-pixel delta, while Unity maps the pointer into the
            // viewport's local space, so under a scaled canvas the distances differ.
            Move(eventData.delta);
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left) m_Dragging = false;
        }

        public virtual void OnScroll(PointerEventData eventData)
        {
            if (!IsActive()) return;
            var delta = eventData.scrollDelta;
            delta.y *= -1f;
            Move(delta);
        }

        void LateUpdate()
        {
            if (content == null) return;
            float dt = Time.unscaledDeltaTime;
            if (m_Dragging && inertia && dt > 0f)
                velocity = Vector2.Lerp(velocity, (content.anchoredPosition - m_PrevPosition) / dt, dt * 10f);
            else if (!m_Dragging && velocity != Vector2.zero)
            {
                if (!inertia) velocity = Vector2.zero;
                else
                {
                    Move(velocity * dt);
                    velocity *= Mathf.Pow(DecelerationRate, dt);
                    if (velocity.magnitude < 1f) velocity = Vector2.zero;
                }
            }
            m_PrevPosition = content.anchoredPosition;
        }
    }
}
