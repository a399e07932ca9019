/*
 * Shows a set of capacity icons cloned from a template, scales the newly added ones in, and
 * reports completion through an RSG promise. Play first calls Stop, which halts running scale
 * coroutines and resolves any pending promise. It then clears the old icons and spawns beforeCount
 * static icons and additionCount animated ones. Each ScaleIt coroutine resolves the shared promise
 * when it ends, and ResolvePlay ignores calls once the promise is settled or cleared, so the first
 * animation to end completes the play.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using RSG;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.Utils.GUI
{
    public class CapacityAnimationController : MonoBehaviour 
    {
        private Promise _currentPlayPromise;

        [SerializeField]
        private GameObject _iconPrefab;

        [SerializeField]
        private Image _iconImage;

        [SerializeField]
        private Image _baseImage;

        [SerializeField]
        private RectTransform _root;

        [SerializeField]
        private float _newRevealTime;

        [SerializeField]
        private float _revealDelayTime;

        [SerializeField]
        private AnimationCurve _animationCurve;

        private readonly List<Coroutine> _runningRoutines = new List<Coroutine>();

        public IPromise Play(int beforeCount, int additionCount, Sprite targetImage = null, Sprite baseTargetImage = null)
        {
            Stop();
            _currentPlayPromise = new Promise();

            SetSprite(_iconImage, targetImage);
            SetSprite(_baseImage, baseTargetImage);
            GameObjectUtils.SafeSetActive(_iconPrefab, false);
            // Destroy is deferred to the end of the frame, so each child is also deactivated to
            // vanish at once. The template child is skipped so it can still be cloned.
            foreach (Transform child in _root)
            {
                if (child == _iconPrefab.transform)
                {
                    continue;
                }

                child.gameObject.SetActive(false);
                Destroy(child.gameObject);
            }

            for (int i = 0; i < beforeCount; i++)
            {
                CreateImage();
            }

            for (int i = 0; i < additionCount; i++)
            {
                var image = CreateImage();
                var routine = StartCoroutine(ScaleIt(image));
                _runningRoutines.Add(routine);
            }
            // The promise is captured before ResolvePlay can clear the field, so with no additions
            // the caller still receives it, already resolved.
            var promise = _currentPlayPromise;
            if (additionCount <= 0)
            {
                ResolvePlay(true);
            }
            return promise;
        }

        private void SetSprite(Image prefabImage, Sprite baseTargetImage)
        {
            if (baseTargetImage != null)
            {
                prefabImage.sprite = baseTargetImage;
            }
        }

        public void Stop()
        {
            foreach (var routine in _runningRoutines)
            {
                StopCoroutine(routine);
            }

            _runningRoutines.Clear();

            ResolvePlay(true);
        }

        /// <summary>
        /// Returns the Image on the clone itself, or on its first child when the clone has
        /// children.
        /// </summary>
        private Image CreateImage()
        {
            var newIcon = Instantiate(_iconPrefab, _root, false);
            GameObjectUtils.SafeSetActive(newIcon, true);
            if (newIcon.transform.childCount == 0)
            {
                return newIcon.GetComponent<Image>();
            }
            var child = newIcon.transform.GetChild(0);
            return child.GetComponent<Image>();
        }

        /// <summary>
        /// Starts the icon at zero scale, waits _revealDelayTime, then samples _animationCurve over
        /// _newRevealTime. With a 0.5 s reveal, the scale at 0.25 s is the curve's value at 0.5.
        /// </summary>
        private IEnumerator ScaleIt(Image target)
        {
            float time = 0f;

            target.rectTransform.localScale = Vector3.zero;

            yield return new WaitForSeconds(_revealDelayTime);

            while (time < _newRevealTime)
            {
                var normalizedTime = Mathf.InverseLerp(0, _newRevealTime, time);
                target.rectTransform.localScale = _animationCurve.Evaluate(normalizedTime) * Vector3.one;

                time += Time.deltaTime;
                yield return null;
            }

            ResolvePlay(true);
        }

        /// <summary>
        /// Passing false rejects the promise instead of resolving it; either way the field is
        /// cleared, so later calls do nothing.
        /// </summary>
        private void ResolvePlay(bool isFinished)
        {
            if (_currentPlayPromise == null)
            {
                return;
            }

            if (_currentPlayPromise.CurState != PromiseState.Pending)
            {
                return;
            }

            if (isFinished)
            {
                _currentPlayPromise.Resolve();
            }
            else
            {
                _currentPlayPromise.Reject(new Exception("Have to stop this animation"));
            }

            _currentPlayPromise = null;
        }
    }
}
