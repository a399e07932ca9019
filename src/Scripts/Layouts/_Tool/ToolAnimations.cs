/*
 * Coroutine helper that reports normalized progress each frame until duration passes, then reports
 * 1 and calls onComplete; e.g. duration 0.5 with 0.2 s frames reports 0, 0.4, 0.8, then 1.
 */
using System;
using System.Collections;
using UnityEngine;

public class ToolAnimations : MonoBehaviour
{
    public static IEnumerator EvalueteValue(float duration, Action<float> progress, Action onComplete = null)
    {
        float time = 0;

        while (time < duration)
        {
            progress(time / duration);

            time += Time.deltaTime;
            yield return null;
        }

        progress(1f);

        onComplete?.Invoke();
    }
}
