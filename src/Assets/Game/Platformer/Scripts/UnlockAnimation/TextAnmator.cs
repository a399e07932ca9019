/*
 * Types a string into a UI Text one character at a time, waiting _charDelayDuration seconds after
 * each. It appends to whatever text is already there. It returns a promise that resolves after the
 * final wait. An empty string resolves within StartCoroutine itself, before the caller gets the
 * promise.
 */
using System.Collections;
using RSG;
using UnityEngine;
using UnityEngine.UI;

public class TextAnimator : MonoBehaviour
{
    [SerializeField] private Text _titleText;
    [SerializeField] private Text _subtitleText;
    [SerializeField] private float _charDelayDuration = 1;

    public IPromise AnimateTitle(string title)
    {
        var promise = new Promise();
        StartCoroutine(Process(title, _titleText, promise));
        return promise;
    }

    public IPromise AnimateSubtitle(string text)
    {
        var promise = new Promise();
        StartCoroutine(Process(text, _subtitleText, promise));
        return promise;
    }

    private IEnumerator Process(string text, Text textComponent, Promise promise)
    {
        for (var i = 0; i < text.Length; i++)
        {
            var nextChar = text[i];
            textComponent.text += nextChar;

            yield return new WaitForSeconds(_charDelayDuration);
        }

        promise.Resolve();
    }
}
