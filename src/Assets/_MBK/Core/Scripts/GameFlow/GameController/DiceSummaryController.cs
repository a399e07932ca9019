/*
 * Shows a dice roll's values and total on animated labels and returns a promise that resolves when
 * the summary animation has run its length. ShowDiceResult fills the label group for the die
 * count, starts either the double or the per-count animation state and stores that state's length.
 * Update then advances a timer each frame, reports progress and dispatches the promise once the
 * length is reached. EndDoubleAnimation plays the exit state only after a double was shown.
 */
using System.Collections.Generic;
using strange.extensions.promise.api;
using strange.extensions.promise.impl;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System;

public class DiceSummaryController : MonoBehaviour
{
    private const string STANDARD_ANIMATION_STATE_PREFIX = "DiceSummary_";
    private static readonly int DoubleStartAnimationState = Animator.StringToHash("Double Entry");
    private static readonly int DoubleEndAnimationState = Animator.StringToHash("Double Exit");

    Animator _animator;

    [SerializeField] private List<GameObject> _diceLables;
    [SerializeField] private Text _diceSummaryLable;

    private float _animationTimer;
    private float _animationDuration;

    private IPromise _animationPromise;

    private bool _playingDouble;

    public void Awake()
    {
        _animator = GetComponent<Animator>();
    }

    public IPromise ShowDiceResult(List<byte> diceResults, bool isDouble)
    {
        // At least one result is required, since the first value is always indexed. Example: seven
        // dice give 5, so only the first five values get labels.
        int numberOfDices = Mathf.Clamp(diceResults.Count, 1, 5); //In case of bonus till turn, dices amount can be greater than 5;

        // Each entry of _diceLables holds the labels for one die count, so index 0 is the one-die
        // layout.
        Text[] summaryLables = _diceLables[numberOfDices - 1].GetComponentsInChildren<Text>(true);

        for (int i = 0; i < numberOfDices; i++)
        {
            summaryLables[i].text = diceResults[i].ToString("0");
        }

        // The total sums every result, including any beyond the fifth, so seven dice still show
        // their full sum.
        _diceSummaryLable.text = diceResults.Sum(x => x).ToString("0");
        _playingDouble = isDouble;

        if (_playingDouble)
        {
            _animator.Play(DoubleStartAnimationState, -1, 0f);
        }
        else
        {
            // Example: three dice play the state "DiceSummary_3".
            _animator.Play(STANDARD_ANIMATION_STATE_PREFIX + numberOfDices.ToString("0"), -1, 0f);
        }

        // Updating with zero time makes the state just played current, so the length read next is
        // that state's.
        _animator.Update(0f);
        _animationDuration = _animator.GetCurrentAnimatorStateInfo(0).length;
        _animationTimer = 0f;

        _animationPromise = new Promise();
        return _animationPromise;
    }

    public void EndDoubleAnimation()
    {
        if (_playingDouble)
        {
            _animator.Play(DoubleEndAnimationState, -1, 0f);
        }
    }

    void Update()
    {
        if ((_animationPromise != null) && (_animationDuration != 0f))
        {
            _animationTimer += Time.deltaTime;
            if (_animationDuration > 0f)
            {
                _animationPromise.ReportProgress(_animationTimer / _animationDuration);
            }
            // Clearing the promise after dispatch stops further progress reports and resolves it
            // only once.
            if (_animationTimer >= _animationDuration)
            {
                _animationPromise.Dispatch();
                _animationPromise = null;
            }
        }
    }
}
