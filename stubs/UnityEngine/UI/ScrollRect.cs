// Stand-in for Unity's engine (UnityEngine.UI): ScrollRect moves its content by the drags the host delivers and keeps a velocity with inertia.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IScrollHandler
    {
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }
        bool m_Dragging;
        Vector2 m_PrevPosition;

        public RectTransform content { get; set; }
        public RectTransform viewport { get; set; }
        public bool horizontal { get; set; } = true;
        public bool vertical { get; set; } = true;
        public bool inertia { get; set; } = true;
        public float decelerationRate { get; set; } = 0.135f;
        public float scrollSensitivity { get; set; } = 1f;
        public Vector2 velocity { get; set; }
        public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();

        RectTransform viewRect { get { return viewport != null ? viewport : (RectTransform)transform; } }

        float GetNormalized(int axis)
        {
            if (content == null) return 0f;
            float viewMin = viewRect.rect.min[axis], viewSize = viewRect.rect.size[axis], contentSize = content.rect.size[axis];
            float contentMin = content.localPosition[axis] + content.rect.min[axis];
            if (contentSize <= viewSize) return viewMin > contentMin ? 1f : 0f;
            return (viewMin - contentMin) / (contentSize - viewSize);
        }

        void SetNormalized(float value, int axis)
        {
            if (content == null) return;
            float viewMin = viewRect.rect.min[axis], hidden = content.rect.size[axis] - viewRect.rect.size[axis];
            float contentMin = content.localPosition[axis] + content.rect.min[axis];
            float offset = viewMin - value * hidden - contentMin;
            if (Mathf.Abs(offset) < 0.01f) return;
            var position = content.anchoredPosition;
            position[axis] += offset;
            content.anchoredPosition = position;
            onValueChanged.Invoke(normalizedPosition);
        }

        public float horizontalNormalizedPosition { get { return GetNormalized(0); } set { SetNormalized(value, 0); } }
        public float verticalNormalizedPosition { get { return GetNormalized(1); } set { SetNormalized(value, 1); } }
        public Vector2 normalizedPosition
        {
            get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); }
            set { SetNormalized(value.x, 0); SetNormalized(value.y, 1); }
        }

        public void StopMovement() { velocity = Vector2.zero; }

        void Move(Vector2 delta)
        {
            if (content == null) return;
            if (!horizontal) delta.x = 0f;
            if (!vertical) delta.y = 0f;
            if (delta == Vector2.zero) return;
            content.anchoredPosition += delta;
            onValueChanged.Invoke(normalizedPosition);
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
            Move(delta * scrollSensitivity);
        }

        protected virtual void LateUpdate()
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
                    velocity *= Mathf.Pow(decelerationRate, dt);
                    if (velocity.magnitude < 1f) velocity = Vector2.zero;
                }
            }
            m_PrevPosition = content.anchoredPosition;
        }
    }
}
