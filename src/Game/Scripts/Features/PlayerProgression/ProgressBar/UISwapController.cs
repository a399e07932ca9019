/*
 * Cycles a list of UI objects with DOTween scale tweens. The first object is the main one, shown
 * by default. After a long delay it shrinks, each other object in turn grows, stays for a shorter
 * delay and shrinks, and then the main one grows back. Only one sequence is tracked at a time:
 * Swap does nothing while one plays, and ResetUI kills it.
 */
using DG.Tweening;
using UnityEngine;
using System.Collections.Generic;
using MideRel.Extensions;

namespace BoardKings.ProgressBar
{
    public class UISwapController : MonoBehaviour
    {
        private static readonly Vector3 _scaleInValue = Vector3.one;
        private static readonly Vector3 _scaleOutValue = Vector3.forward;

        /// <summary>
        /// True only while a sequence exists and is playing, so a finished non-looping sequence
        /// counts as not swapping.
        /// </summary>
        public bool IsSwapping => _internalSequence != null && _internalSequence.IsPlaying();

        [SerializeField]
        private float _mainDelayTime = 30;
        [SerializeField]
        private float _secondaryDelayTime = 5;

        [SerializeField]
        private float _swapDuration = 0.333f;

        private Sequence _internalSequence;

        public void ResetUI()
        {
            if (!IsSwapping)
            {
                return;
            }

            _internalSequence.Kill();
            _internalSequence = null;
        }

        public void Swap(List<GameObject> uiToSwap, bool repeatForever = false)
        {
            if (IsSwapping)
            {
                return;
            }

            // Scales are set directly first so the tweens start from the main item shown and all
            // others hidden.
            SetDefaultUIState(uiToSwap);

            _internalSequence = GetSequence(uiToSwap);

            if (_internalSequence == null)
            {
                return;
            }

            // A loop count of -1 repeats the sequence forever; Restart plays it from the
            // beginning.
            _internalSequence
                .SetLoops(repeatForever ? -1 : 0)
                .Restart();
        }

        private void SetDefaultUIState(List<GameObject> uiToSwap)
        {
            if (uiToSwap.IsNullOrEmpty())
            {
                return;
            }

            SetUIState(uiToSwap[0], true);

            for(int i = 1; i < uiToSwap.Count; i++)
            {
                SetUIState(uiToSwap[i], false);
            }
        }

        /// <summary>
        /// With the default timings and three objects, one pass lasts 30 + 0.333 + 2 × (0.333 + 5 +
        /// 0.333) + 0.333 ≈ 42 seconds. Returns null for an empty list, which Swap treats as
        /// nothing to play.
        /// </summary>
        private Sequence GetSequence(List<GameObject> uiToSwap)
        {
            if (uiToSwap.IsNullOrEmpty())
            {
                return null;
            }

            var seq = DOTween.Sequence();

            GameObject mainUIObj = uiToSwap[0];

            seq
                .AppendInterval(_mainDelayTime)
                .Append(uiScaleTween(mainUIObj, false));


            for (int i = 1; i < uiToSwap.Count; i++)
            {
                var uiObject = uiToSwap[i];

                seq
                    .Append(uiScaleTween(uiObject, true))
                    .AppendInterval(_secondaryDelayTime)
                    .Append(uiScaleTween(uiObject, false));
            }

            seq.Append(uiScaleTween(mainUIObj, true));

            return seq;
        }

        private void SetUIState(GameObject ui, bool shown)
        {
            ui.transform.localScale = shown ? _scaleInValue : _scaleOutValue;
        }

        private Tween uiScaleTween(GameObject ui, bool isIn)
        {
            var scale = isIn ? _scaleInValue : _scaleOutValue;
            // Growing eases out and shrinking eases in, so each object starts and ends its visible
            // phase smoothly.
            var ease = isIn ? Ease.OutSine : Ease.InSine;

            return ui.transform
                .DOScale(scale, _swapDuration)
                .SetEase(ease);
        }
    }
}
