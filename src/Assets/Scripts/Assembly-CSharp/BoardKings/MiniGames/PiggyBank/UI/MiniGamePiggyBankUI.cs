/*
 * A full-screen piggy bank mini-game overlay. It places itself in a canvas, reports the slider
 * position as a clamped win value, and on a click notifies OnClick listeners and then slides
 * itself up and out. The slider holds the state that SliderValue and WinPercent read.
 */
using System;
using MideRel.Extensions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace BoardKings.MiniGames.PiggyBank.UI
{
    public class MiniGamePiggyBankUI : MonoBehaviour, IPointerClickHandler
    {
        /// <summary>
        /// The exit tween moves the panel 400 local units up over 0.8 seconds, after a 0.8 second
        /// delay.
        /// </summary>
        private const float TWEEN_UP_DISTANCE = 400;
        private const float TWEEN_UP_TIME = 0.8f;
        private const float TWEEN_UP_DELAY = 0.8f;

        public event Action OnClick;

        [SerializeField]
        private float _minWinValue;

        [SerializeField]
        private float _maxWinValue;

        [SerializeField]
        private MiniGamePiggyBankSlider _miniGameSlider;

        public float SliderValue {
            get { return _miniGameSlider.Value; }

            set {
                _miniGameSlider.Value = value;
            }
        }

        /// <summary>
        /// Keeps the result inside the inspector range. For example, with min 0.2 and max 0.8, a
        /// slider at 0.95 gives 0.8 and a slider at 0.1 gives 0.2.
        /// </summary>
        public float WinPercent {
            get { return Mathf.Clamp(SliderValue, _minWinValue, _maxWinValue); }
        }


        /// <summary>
        /// Stretches the anchors over the whole parent, centres the pivot, and resets position,
        /// scale and rotation. Passing false to SetParent discards the old world placement, so the
        /// panel fills the canvas.
        /// </summary>
        public void PutInCanvas(Canvas parentCanvas)
        {
            RectTransform rectTransform = GetComponent<RectTransform>();
            rectTransform.SetParent(parentCanvas.transform, false);
            rectTransform.localScale = Vector3.one;
            rectTransform.localPosition = Vector3.zero;
            rectTransform.anchorMax = new Vector2(1, 1);
            rectTransform.anchorMin = new Vector2(0, 0);
            rectTransform.pivot = new Vector2(0.5f, 0.5f);

            rectTransform.localRotation = Quaternion.identity;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // Listeners are notified before the exit tween starts, so they run while the panel is
            // still in place.
            OnClick.SafeInvoke();
            TweenOut();
        }

        public void TweenOut()
        {
            // The target is computed from the position at the moment of the call and raised only
            // on y.
            Vector3 endPosition = new Vector3(transform.localPosition.x, transform.localPosition.y + TWEEN_UP_DISTANCE, transform.localPosition.z);

            // The easeInBack curve pulls the panel back slightly before it accelerates upward.
            MideRel.JellyTween.Base.Vector3JellyTween tween = MideRel.JellyTween.Base.Vector3JellyTween.Play<MideRel.JellyTween.MoveTween>(gameObject, endPosition, TWEEN_UP_TIME, MideRel.JellyTween.Base.Easing.EaseType.easeInBack, TWEEN_UP_DELAY, true);
            tween.PlayOnStart = true;
        }
    }
}
