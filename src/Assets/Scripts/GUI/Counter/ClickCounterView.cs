/*
 * A pressable counter that shows an amount on a badge and tells a callback, set in Initialize,
 * whether the user tapped or held it. Pointer down shrinks the view and starts a timer that Update
 * advances. A release before 0.75 s lets OnPointerClick report false. Holding past 0.75 s restores
 * the scale, reports true once and sets a flag so the click that follows the release is swallowed.
 * A drag start, a pointer exit or a left mouse release anywhere ends the press.
 */
using BoardKings.GUI.Base;
using DG.Tweening;
using MideRel.Extensions;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Utils.GUI;

namespace BoardKings.GUI.Counter {

    public class ClickCounterView : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler,
         IBeginDragHandler, IPointerExitHandler, IFastPoolItem {

        [SerializeField]
        private BaseBadgeView _selectedAmount;

        /// <summary>
        /// Seconds the pointer has been down in the current press; PointerUpHappened sets it back
        /// to zero.
        /// </summary>
        private float _pointerDownHoldTime;
        /// <summary>
        /// Set once a hold has been reported; while set, Update stops timing and the next
        /// OnPointerClick is consumed instead of reported as a tap.
        /// </summary>
        private bool _isHoldingPointerDown;
        private bool _isPointerDown;

        /// <summary>
        /// Seconds of continuous press before the press counts as a hold.
        /// </summary>
        private const float HOLD_LENGTH = 0.75f;
        private const float ANIMATION_SPEED = 0.2f;
        private const float SCALE_ANIMATION_TARGET = 0.85f;

        /// <summary>
        /// Receives true for a hold and false for a tap; cleared when the item returns to the pool.
        /// </summary>
        private Action<bool> _handleClick;

        public void Initialize(int startAmount, Action<bool> clickHandler) {
            UpdateSelectedAmount(startAmount);
            _handleClick = clickHandler;
        }

        public void UpdateSelectedAmount(int amountSelected) {
            _selectedAmount.SetAndShowBadgeText(amountSelected);
        }

        private void Update() {
            // Catches a left mouse release anywhere on screen, so the press still ends when this
            // object gets no pointer-up event.
            if (_isPointerDown && Input.GetMouseButtonUp(0)) {
                _isPointerDown = false;
                PointerUpHappened();
            }

            // After a hold fires, nothing more is timed; the flag is cleared here when the pointer
            // is released without a click event, so the next press is not swallowed.
            if (_isHoldingPointerDown) {
                if (!_isPointerDown) {
                    _isHoldingPointerDown = false;
                }
                return;
            }

            if (_isPointerDown) {
                _pointerDownHoldTime += Time.deltaTime;

                // At 60 fps, deltaTime is about 0.0167, so the hold fires on about the 45th frame
                // of the press.
                if (_pointerDownHoldTime < HOLD_LENGTH) {
                    return;
                }
                // Scale and timer are reset before the hold is reported; _isPointerDown stays
                // true, so the early return above keeps the hold from firing again during the same
                // press.
                PointerUpHappened();
                _handleClick.SafeInvoke(true);
                _isHoldingPointerDown = true;
            }
        }

        #region IPointerClickHandler

        public void OnPointerClick(PointerEventData eventData) {
            // A click that arrives after a hold is the release of that hold, not a tap, so it is
            // consumed here.
            if (_isHoldingPointerDown) {
                _isHoldingPointerDown = false;
                return;
            }

            _handleClick.SafeInvoke(false);
        }

        #endregion

        #region IPointerDownHandler

        public void OnPointerDown(PointerEventData eventData) {
            // Press feedback: shrinks the view to 85% over 0.2 s.
            transform.DOScale(Vector3.one * SCALE_ANIMATION_TARGET, ANIMATION_SPEED).SetEase(Ease.OutQuint);
            _isPointerDown = true;
        }

        #endregion

        #region IPointerUpHandler

        public void OnPointerUp(PointerEventData eventData) {
            PointerUpHappened();
            _isPointerDown = false;
        }

        #endregion

        /// <summary>
        /// Shared release step: springs the scale back to 1 with overshoot and zeroes the hold
        /// timer, but leaves both press flags unchanged.
        /// </summary>
        private void PointerUpHappened() {
            transform.DOScale(Vector3.one, ANIMATION_SPEED).SetEase(Ease.OutBack);
            _pointerDownHoldTime = 0;
        }

        #region IBeginDragHandler

        /// <summary>
        /// Starting a drag is treated as a release, so no hold can fire while dragging.
        /// </summary>
        public void OnBeginDrag(PointerEventData eventData) {
            OnPointerUp(eventData);
        }

        #endregion

        #region IPointerExitHandler

        public void OnPointerExit(PointerEventData eventData) {
            OnPointerUp(eventData);
        }

        #endregion

        #region IFastPoolItem

        public void OnFastInstantiate() { }

        /// <summary>
        /// Resets the badge to 0 and drops the callback, so a reused instance cannot call its
        /// earlier owner; Initialize must be called again after reuse.
        /// </summary>
        public void OnFastDestroy() {
            UpdateSelectedAmount(0);
            _handleClick = null;
        }

        #endregion
    }
}
