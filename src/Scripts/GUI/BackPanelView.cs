/*
 * Input catcher that turns raw pointer events into signals. Press, release and click are forwarded
 * directly. A press held past a threshold without dragging becomes a long press, and a press and
 * release on the same world collider within maxClickTime becomes a world-object click. Long-press
 * state is shared between the pointer handlers and a coroutine through _isEligibleForLongPress.
 * World-click state lives in _lastHitInstanceId and _clickTime, both set on pointer down and
 * consumed on pointer up.
 */
using BoardKings.GUI.Signals;
using UnityEngine;
using UnityEngine.EventSystems;

namespace BoardKings.GUI
{
    public class BackPanelView : strange.extensions.mediation.impl.View, IPointerClickHandler, IPointerDownHandler,
        IPointerUpHandler, IDragHandler
    {
        /// <summary>
        /// Raycast length, in world units, for world-object clicks.
        /// </summary>
        private const float MAX_DISTANCE = 10000f;
        
        [Tooltip(
             "Which layer colliders should capture world click events? (There are colliders on the default layer that are not supposed)")]
        [SerializeField]
        private LayerMask _worldRaycastMask;

        [SerializeField] private float _longPressTimeThreshold = 0.3f;
        [Tooltip(
             "The time in which a click is registered as a click. Any click that is longer then that will not activate a raycast")]
        [SerializeField] private float maxClickTime = 1f;

        /// <summary>
        /// Set on pointer down; cleared by a drag or by pointer up, which stops the pending long
        /// press.
        /// </summary>
        private bool _isEligibleForLongPress;
        private float _startTouchTime;
        private Vector2 _startTouchPosition;

        /// <summary>
        /// Instance id of the hit collider's transform on pointer down, or null when the press hit
        /// nothing.
        /// </summary>
        private int? _lastHitInstanceId;
        private float _clickTime;

        [Inject] public BackPanelViewClickSignal BackPanelViewClickSignal { get; set; }
        [Inject] public BackPanelViewPointerDownSignal BackPanelViewPointerDownSignal { get; set; }
        [Inject] public BackPanelViewPointerUpSignal BackPanelViewPointerUpSignal { get; set; }
        [Inject] public BackPanelLongPressSignal BackPanelLongPressSignal { get; set; }
        [Inject] public BackPanelWorldObjectClickedSignal BackPanelWorldObjectClickedSignal { get; set; }

        public void OnPointerDown(PointerEventData eventData)
        {
            BackPanelViewPointerDownSignal.Dispatch();

            _isEligibleForLongPress = true;
            _startTouchTime = Time.time;
            _startTouchPosition = eventData.position;
            // Each press starts its own coroutine, which polls every frame until it is cancelled
            // or fires.
            StartCoroutine(CheckDispatchLongPress());

            HandleWorldObjectClickOnPointerDown(eventData.position);
        }

        private System.Collections.IEnumerator CheckDispatchLongPress()
        {
            while (true)
            {
                if (!_isEligibleForLongPress)
                {
                    yield break;
                }

                // For example, a press at time 5.0 with threshold 0.3 fires on the first frame
                // after 5.3 and reports the original press position, not the current one.
                if (Time.time - _startTouchTime > _longPressTimeThreshold)
                {
                    BackPanelLongPressSignal.Dispatch(_startTouchPosition);
                    yield break;
                }

                yield return null;
            }
        }

        public void OnDrag(PointerEventData eventData)
        {
            // A drag cancels the long press but not the world-object click check.
            _isEligibleForLongPress = false;
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            BackPanelViewPointerUpSignal.Dispatch();
            _isEligibleForLongPress = false;

            HandleWorldObjectClickOnPointerUp(eventData.position);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            BackPanelViewClickSignal.Dispatch(eventData.position);
        }

        private void HandleWorldObjectClickOnPointerDown(Vector2 position)
        {
            if (RayCast(position, out var hit))
            {
                _lastHitInstanceId = hit.transform.GetInstanceID();
                _clickTime = Time.time;
            }
            else
            {
                _lastHitInstanceId = null;
            }
        }

        private void HandleWorldObjectClickOnPointerUp(Vector2 position)
        {
            if (RayCast(position, out var hit))
            {
                var hitTransform = hit.transform;
                int hitInstanceID = hitTransform.GetInstanceID();
                if (_lastHitInstanceId.HasValue &&
                    hitInstanceID == _lastHitInstanceId.Value &&
                    (Time.time < _clickTime + maxClickTime))
                {
                    // For example, down on object A at 2.0 and up on A at 2.8 fires; an up at 3.2,
                    // or an up over another collider, does not.
                    BackPanelWorldObjectClickedSignal.Dispatch(hit);
                }
            }

            // Always cleared so that the next release needs a fresh press.
            _lastHitInstanceId = null;
        }

        private bool RayCast(Vector2 position, out RaycastHit hit)
        {
            // Uses Camera.main, so a camera tagged MainCamera must exist.
            var ray = Camera.main.ScreenPointToRay(position);
            return Physics.Raycast(ray, out hit, MAX_DISTANCE, _worldRaycastMask);
        }
    }
}
