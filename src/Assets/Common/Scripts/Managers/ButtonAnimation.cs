/*
 * Pulses a button's scale whenever it is clicked. Awake wires the click to PlayAnimation, which
 * restarts any pulse already running from scale one. The coroutine moves the scale from 1 to
 * _targetSize and back at _lerpSpeed units per second; with 0.9 and 2, each leg takes about three
 * frames at 60 fps.
 */
using System.Collections;
using BoardKings.Utils;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class ButtonAnimation : MonoBehaviour
{
    private const float MIN_TARGET_SIZE = 0.001f;

    [SerializeField] private float _targetSize;
    [SerializeField] private float _lerpSpeed;

    private Coroutine _coroutine;

    private void Awake()
    {
        GetComponent<Button>().onClick.AddListener(PlayAnimation);
    }

    public void PlayAnimation()
    {
        if (_coroutine != null)
        {
            StopCoroutine(_coroutine);
            transform.localScale = Vector3.one;
        }

        _coroutine = StartCoroutine(Animation());
    }

    private IEnumerator Animation()
    {
        var currentScale = 1f;
        var targetScale = _targetSize;

        for (var i = 0; i < 2; i++)
        {
            while (Mathf.Abs(currentScale - targetScale) > MIN_TARGET_SIZE)
            {
                this.transform.SetLocalScale2D(currentScale);

                currentScale = Mathf.MoveTowards(currentScale, targetScale, _lerpSpeed * Time.deltaTime);

                yield return null;
            }

            targetScale = 1f;
        }

        // The loop applies the scale before stepping it, so the last step is never shown; this
        // snaps the scale exactly back to one.
        this.transform.localScale = Vector3.one;
        _coroutine = null;
    }
}
