/*
 * Plays a named clip forwards or backwards at a chosen speed. If a callback is given, it is called
 * after the clip's length divided by that speed.
 */
using System;
using System.Collections;
using UnityEngine;

namespace MideRel.Utils
{
    public static class AnimationUtil
    {
        public static IEnumerator Play(this Animation animation, string animationName, bool isReversed = false, float animationSpeed = 1, Action animationCompleteCallback = null)
        {
            var animationState = animation[animationName];
            animationState.speed = (isReversed ? -1 : 1) * animationSpeed;
            animationState.time = isReversed ? animationState.length : 0;
            // This resolves to Animation's own Play, because instance methods take precedence over
            // extension methods.
            animation.Play(animationName);

            if (animationCompleteCallback == null)
            {
                yield break;
            }

            // A 2 s clip at speed 0.5 waits 4 s.
            yield return new WaitForSeconds(animationState.length / animationSpeed);
            animationCompleteCallback();
        }
    }
}
