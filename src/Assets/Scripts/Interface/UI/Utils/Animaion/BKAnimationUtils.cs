using System;
using System.Collections;
using UnityEngine;

namespace BoardKings.Utils.Animation
{
    public static class BKAnimationUtils
    {
        /// <summary>
        /// Coroutine that reports the progress (0 to 1) of a duration once a frame, and whether it is done.
        /// </summary>
        public static IEnumerator AnimateValue(float duration, Action<float, bool> onUpdate)
        {
            float elapsed = 0f;
            while (elapsed < duration)
            {
                onUpdate(elapsed / duration, false);
                yield return null;
                elapsed += Time.deltaTime;
            }

            onUpdate(1f, true);
        }
    }
}
