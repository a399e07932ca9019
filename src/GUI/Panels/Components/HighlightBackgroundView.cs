/*
 * Dims the screen behind chosen objects and draws those objects above the dimmed background.
 * Initialize accepts one context at a time and makes sure each object has a Canvas and
 * GraphicRaycaster, adding them where missing and recording ownership. SetEnabled shows the view,
 * fades the background in, applies sorting and runs the context's callback. OnClose destroys only
 * the components it added, fades out, deactivates and resets, so a new context can then be
 * accepted.
 */
using BoardKings.Utils;
using DG.Tweening;
using MideRel.Extensions;
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI {
    public class HighlightBackgroundView : View {

        [SerializeField]
        private Image _backgroundImage;

        /// <summary>
        /// Target alpha of the dimmed background, and the fade-out time in seconds.
        /// </summary>
        private const float ALPHA_VALUE = 0.65f;
        private const float FADE_OUT_TIME = 0.4f;

        private SortingOrderContext _context;
        private List<HighlightedObject> _highlightedGameObjects;
        /// <summary>
        /// True from an accepted Initialize until OnClose; while set, any other context is refused.
        /// </summary>
        private bool _initialized;

        public bool Initialize(SortingOrderContext context) {
            // A null context acts as the close request.
            if (context == null) {
                OnClose();
                return false;
            }
            if (_initialized) {
                return false;
            }
            _context = context;
            // The list is shared with the context, not copied, so clearing it in OnClose also
            // empties the context's list.
            _highlightedGameObjects = context.ObjectsToHighlight;
            if (!_highlightedGameObjects.IsNullOrEmpty<HighlightedObject>()) {
                foreach (HighlightedObject obj in _highlightedGameObjects) {
                    SetUIElements(obj);
                }
            }
            _initialized = true;
            return true;
        }

        public void SetEnabled() {
            if (_highlightedGameObjects.IsNullOrEmpty<HighlightedObject>() || _context == null) {
                OnClose();
                return;
            }
            GameObjectUtils.SafeSetActive(gameObject, true);
            // Kills running tweens on the image, such as a pending fade-out whose completion would
            // deactivate the view again right after it is re-enabled.
            _backgroundImage.DOKill();
            // Starting from clear makes each fade-in run from 0 to 0.65 over FadeInTime.
            _backgroundImage.color = Color.clear;
            _backgroundImage.DOFade(ALPHA_VALUE, _context.FadeInTime);
            foreach (HighlightedObject obj in _highlightedGameObjects) {
                // overrideSorting is written either way, but the sorting order is applied only
                // when overriding.
                obj.Canvas.overrideSorting = _context.OverrideSorting;
                if (_context.OverrideSorting) {
                    obj.Canvas.sortingOrder = _context.SortingOrder;
                }
            }
            if (_context.OnHighlightAction != null) {
                _context.OnHighlightAction.SafeInvoke();
            }
        }

        private void OnClose() {
            if (!_highlightedGameObjects.IsNullOrEmpty<HighlightedObject>()) {
                foreach (HighlightedObject obj in _highlightedGameObjects) {
                    // Only components that SetUIElements added are destroyed; components the
                    // objects already had are kept.
                    if (obj.OwnsRaycaster) {
                        Destroy(obj.Raycaster);
                    }
                    if (obj.OwnsCanvas) {
                        Destroy(obj.Canvas);
                    }
                }
                _highlightedGameObjects.Clear();
            }
            // Deactivation waits until the fade-out completes, so the background visibly fades
            // away first.
            _backgroundImage.DOFade(0f, FADE_OUT_TIME).OnComplete(() => {
                GameObjectUtils.SafeSetActive(gameObject, false);
            });
            // Clearing the context and flag lets the next Initialize be accepted.
            _context = null;
            _initialized = false;
        }

        private void SetUIElements(HighlightedObject obj) {
            // Existing components are reused; missing ones are added and marked as owned, so
            // OnClose knows what to remove.
            obj.Canvas = obj.Object.GetComponent<Canvas>();
            obj.Raycaster = obj.Object.GetComponent<GraphicRaycaster>();
            if (obj.Canvas == null) {
                obj.Canvas = obj.Object.AddComponent<Canvas>();
                obj.OwnsCanvas = true;
            }
            if (obj.Raycaster == null) {
                obj.Raycaster = obj.Object.AddComponent<GraphicRaycaster>();
                obj.OwnsRaycaster = true;
            }
        }
    }

    /// <summary>
    /// Per-object record of the Canvas and raycaster in use; the Owns flags mark which of them this
    /// view added.
    /// </summary>
    public class HighlightedObject {
        public GameObject Object;
        public Canvas Canvas;
        public GraphicRaycaster Raycaster;
        public bool OwnsCanvas;
        public bool OwnsRaycaster;
    }

    /// <summary>
    /// Signal that carries the context for a highlight request, or null to close it.
    /// </summary>
    public class HighlightBackgroundSignal : Signal<SortingOrderContext> { }
}
