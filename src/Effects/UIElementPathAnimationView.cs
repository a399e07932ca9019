/*
 * Moves a UI element section by section along a path with coroutines and reports completion
 * through an RSG promise. AnimateUIElement starts AnimateElementOnPath, which reparents the
 * element under this view and runs each section's coroutine in order. After each section it calls
 * onSectionDone with the section index and waits that section's delay. Once all sections finish,
 * it restores the original parent and resolves the promise. Each section interpolates from
 * wherever the element is when that section begins, so sections chain end to end.
 */
using System;
using System.Collections;
using RSG;
using UnityEngine;

namespace BoardKings.Effects
{
    public class UIElementPathAnimationView : strange.extensions.mediation.impl.View
    {
        public UIElementPathAnimationView()
        {
            // Nothing to do here...
        }

        public IPromise AnimateUIElement(UIElementPathAnimationData animationData, Action<int> onSectionDone)
        {
            var animateUIElementPromise = new Promise();

            // A null request resolves at once, so the caller's continuations still run.
            if (animationData == null)
            {
                animateUIElementPromise.Resolve();
                return animateUIElementPromise;
            }

            this.StartCoroutine(this.AnimateElementOnPath(animationData, animateUIElementPromise, onSectionDone));
            return animateUIElementPromise;

        }

        private IEnumerator AnimateElementOnPath(UIElementPathAnimationData animationData, Promise animateUIElementPromise, Action<int> onSectionDone)
        {
            var uiElement = animationData.UIElement;
            var uiPath = animationData.UIPath;

            // The original parent is captured before reparenting so it can be put back after the
            // last section.
            var storedParent = uiElement.parent;
            uiElement.parent = this.gameObject.transform;

            if (uiPath != null)
            {
                for(int i = 0; i < uiPath.Length; i++)
                {
                    yield return this.AnimateElementOnPathSection(uiElement, uiPath[i]);

                    if (onSectionDone != null)
                    {
                        onSectionDone(i);
                    }

                    // The delay comes after the callback, so onSectionDone fires as soon as the
                    // element arrives, and the last section's delay still runs before the promise
                    // resolves.
                    yield return new WaitForSeconds(uiPath[i].DelayBeforeNextSection);
                }
            }

            uiElement.parent = storedParent;
            animateUIElementPromise.Resolve();
        }

        private IEnumerator AnimateElementOnPathSection(RectTransform uiElement, AnimationPathItem pathSection)
        {
            var time = 0f;
            // Captured once per section, while the end point is read every frame in
            // CalculateNextPosition, so a moving end point is followed.
            var startingPosition = uiElement.position;

            var previousProgressionValue = 0f;

            // A duration of zero or less skips the loop, so the element is not moved for that
            // section.
            while (time < pathSection.AnimationDuration)
            {
                time += Time.deltaTime;

                var timeFraction = time / pathSection.AnimationDuration;
                var nextPosition = this.CalculateNextPosition(startingPosition, pathSection, timeFraction);

                uiElement.position = nextPosition;

                if (pathSection.NotifyProgression)
                {
                    var shouldNotify = this.CalculateIfShouldNotify(pathSection.ProgressionNotificiationFrequency, (timeFraction - previousProgressionValue));

                    if (shouldNotify)
                    {
                        // Snaps the reference down to a multiple of the frequency. For example,
                        // frequency 0.25 and timeFraction 0.53 give 0.53 - 0.03 = 0.5, so the next
                        // notification waits for 0.75 even when frames overshoot the grid.
                        previousProgressionValue = timeFraction - (timeFraction % pathSection.ProgressionNotificiationFrequency);

                        if (pathSection.OnSectionProgression != null)
                        {
                            pathSection.OnSectionProgression(timeFraction);
                        }
                    }
                }

                yield return null;
            }
        }

        private bool CalculateIfShouldNotify(float frequency, float timePassedFromLastNotification)
        {
            // True once at least one full frequency step has passed since the last snapped value;
            // for example, 0.3 elapsed with frequency 0.25 gives 1.2.
            if (timePassedFromLastNotification / frequency >= 1)
            {
                return true;
            }

            return false;
        }

        private Vector3 CalculateNextPosition(Vector3 startingPosition, AnimationPathItem pathSection, float timeFraction)
        {
            var yOffsetValue = pathSection.YAxisOffsetCurve.Evaluate(timeFraction);
            var progressionValue = pathSection.ProgressEasingCurve.Evaluate(timeFraction);

            var toEndPosition = Vector3.Lerp(startingPosition, pathSection.EndPoint.transform.position, progressionValue);

            // Z is fixed at 1 instead of being interpolated, and the curve offset is added to Y
            // after the lerp, so the arc rides on top of the straight route.
            var nextFramePosition = new Vector3(
                   toEndPosition.x,
                   toEndPosition.y + (yOffsetValue * pathSection.YOffsetMultiplier),
                   1
               );

            return nextFramePosition;
        }
    }
}
