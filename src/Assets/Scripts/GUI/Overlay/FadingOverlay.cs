/*
 * Fades its CanvasGroup alpha toward a target each frame. Show activates the object and aims for
 * 1, Hide aims for 0, and once alpha reaches 0 the object deactivates itself. Pointer clicks raise
 * Clicked.
 */
using System;
using MideRel.Extensions;
using UnityEngine;
using UnityEngine.EventSystems;

namespace BoardKings.GUI.Overlay
{
    public class FadingOverlay : BasicOverlay, IPointerClickHandler
    {
        [SerializeField]
        private float _fadeSpeed = 3f;

        /// <summary>
        /// Null until the first Show or Hide, so Update leaves the alpha untouched before then.
        /// </summary>
        private float? _targetAlpha;
        private CanvasGroup _cachedCanvasGroup;

        public override event Action Clicked;

        private CanvasGroup CachedCanvasGroup
        {
            get
            {
                if (_cachedCanvasGroup == null)
                {
                    _cachedCanvasGroup = GetComponent<CanvasGroup>();
                }
                return _cachedCanvasGroup;
            }
        }

        public override void Show()
        {
            gameObject.SetActive(true);
            _targetAlpha = 1f;
        }

        public override void Hide()
        {
            _targetAlpha = 0f;
        }

        private void Update()
        {
            if (_targetAlpha == null)
            {
                return;
            }

            // With _fadeSpeed at 3, a full fade between 0 and 1 takes about a third of a second.
            CachedCanvasGroup.alpha = Mathf.MoveTowards(CachedCanvasGroup.alpha, _targetAlpha.Value, _fadeSpeed * Time.deltaTime);

            if (CachedCanvasGroup.alpha == 0f)
            {
                gameObject.SetActive(false);
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            Clicked.SafeInvoke();
        }
    }
}
