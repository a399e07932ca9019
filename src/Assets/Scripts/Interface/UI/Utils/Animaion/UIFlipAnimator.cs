/*
 * Flips a UI object like a card: its x scale is squashed to 0, the active face content is swapped,
 * and the scale expands to the negated original x. Objects mid-flip are tracked in a dictionary,
 * so a repeat Flip returns an already resolved promise and SnapToSide does nothing. One
 * FlipTweener drives every flip, so starting a half-flip first stops whatever tween is running.
 * FlipDirection only picks which face shows before and after the swap, while the scale sign
 * alternates with each flip.
 */
using System.Collections.Generic;
using BoardKings.Types;
using MideRel;
using MideRel.Extensions;
using MideRel.JellyTween;
using MideRel.JellyTween.Base;
using RSG;
using UnityEngine;

namespace BoardKings.Utils.Animation
{
    public class UIFlipAnimator : MonoBehaviour
    {
        public enum FlipDirection
        {
            FrontToBack,
            BackToFront
        }

        public ValueToTween FlipTweener;
        public AnimationCurve FlipEasingCurve;
        public float FlipAnimationTime = 0.5f;

        /// <summary>
        /// An object's key is present from the start of its flip until both halves have finished.
        /// </summary>
        private Dictionary<GameObject, Promise> _gameObjectsCurrentlyFlipping =
            new Dictionary<GameObject, Promise>();

        public IPromise Flip(GameObject objectToFlip,
            GameObject frontFaceContent,
            GameObject backFaceContent,
            FlipDirection flipDirection
        )
        {
            Promise flipPromise = null;

            if (_gameObjectsCurrentlyFlipping.ContainsKey(objectToFlip))
            {
                // A repeat call on an object that is already flipping gets a resolved promise and
                // does not wait for the running flip.
                flipPromise = new Promise();
                flipPromise.Resolve();
                return flipPromise;
            }

            backFaceContent.transform.rotation = Quaternion.Euler(0, -180f, 0f);

            var objectTransform = objectToFlip.transform;
            var startXScale = objectTransform.transform.localScale.x;
            // The target is the negated current scale: 1 goes to 0 and then to -1, and the next
            // flip takes -1 back to 1. Each half takes FlipAnimationTime, so a flip lasts 1 second
            // at the default 0.5.
            var toXScale = -objectTransform.transform.localScale.x;

            InitFaces(frontFaceContent, backFaceContent, flipDirection);

            flipPromise = new Promise();
            var resultPromise = flipPromise;
            ScaleXTo(objectTransform, startXScale, 0)
                .Then(() =>
                {
                    // The faces swap at the midpoint, while the x scale is 0.
                    SwitchContent(frontFaceContent, backFaceContent, flipDirection);
                    return ScaleXTo(objectTransform, 0, toXScale);
                }).Finally(() =>
                {
                    // Removal runs even if the chain rejects, and the returned promise resolves
                    // only after it, so a caller awaiting the flip can start another right away.
                    _gameObjectsCurrentlyFlipping.Remove(objectToFlip);
                }).Then(() => resultPromise.Resolve());

            // The entry is added once the chain is set up; the earlier ContainsKey check keeps Add
            // from meeting a duplicate key.
            _gameObjectsCurrentlyFlipping.Add(objectToFlip, flipPromise);

            return flipPromise;
        }

        public void SnapToSide(GameObject objectToFlip,
            GameObject frontFaceContent,
            GameObject backFaceContent,
            FlipDirection flipDirection)
        {
            if (_gameObjectsCurrentlyFlipping.ContainsKey(objectToFlip))
            {
                return;
            }

            var objectTransform = objectToFlip.transform;
            // Snaps to the starting state of the given direction: FrontToBack gives a positive x
            // scale with the front face shown, BackToFront a negative x with the back face shown;
            // -0.8 with FrontToBack becomes 0.8.
            objectTransform.localScale = new Vector3(
                GetXScaleByDirection(objectTransform, flipDirection),
                objectTransform.localScale.y,
                objectTransform.localScale.z);

            InitFaces(frontFaceContent, backFaceContent, flipDirection);
        }

        float GetXScaleByDirection(Transform objectTransform, FlipDirection flipDirection)
        {
            var xScaleMagnitude = Mathf.Abs(objectTransform.localScale.x);
            if (flipDirection == FlipDirection.FrontToBack)
            {
                return xScaleMagnitude;
            }

            return -xScaleMagnitude;
        }

        Promise ScaleXTo(Transform objectTransform, float fromXScale, float toXScale)
        {
            var scalePromise = new Promise();

            var startScale = new Vector3(fromXScale, objectTransform.localScale.y, objectTransform.localScale.z);
            var endScale = new Vector3(toXScale, objectTransform.localScale.y, objectTransform.localScale.z);
            objectTransform.localScale = startScale;

            // the one tweener finishes another object's flip before it takes this one
            while (FlipTweener.IsRunning)
            {
                FlipTweener.Stop(true);
            }

            FlipTweener.Play(0, 1, FlipAnimationTime);
            FlipTweener.OnValueChanged = (float currentValue) =>
            {
                var currentFlipValue = FlipEasingCurve.Evaluate(currentValue);

                objectTransform.localScale = Vector2.Lerp(startScale, endScale, currentFlipValue);
            };

            FlipTweener.OnTweenComplete = () =>
            {
                // Completion writes the exact end scale rather than relying on the last eased
                // value.
                objectTransform.localScale = endScale;
                scalePromise.Resolve();
            };

            return scalePromise;
        }

        void InitFaces(GameObject frontFaceContent, GameObject backFaceContent, FlipDirection flipDirection)
        {
            // Before the flip, the front shows for FrontToBack and the back for BackToFront;
            // SwitchContent applies the opposite at the midpoint.
            ShowHideFaces(frontFaceContent, backFaceContent, flipDirection == FlipDirection.BackToFront);
        }

        void SwitchContent(GameObject frontFaceContent, GameObject backFaceContent, FlipDirection flipDirection)
        {
            ShowHideFaces(frontFaceContent, backFaceContent, flipDirection == FlipDirection.FrontToBack);
        }

        private void ShowHideFaces(GameObject frontFaceContent, GameObject backFaceContent, bool showBackFace)
        {
            if (showBackFace)
            {
                GameObjectUtils.SafeSetActive(frontFaceContent, false);
                GameObjectUtils.SafeSetActive(backFaceContent, true);
            }
            else
            {
                GameObjectUtils.SafeSetActive(frontFaceContent, true);
                GameObjectUtils.SafeSetActive(backFaceContent, false);
            }
        }
    }
}
