/*
 * Drives one police car along a queue of waypoints. InitializeTweensSequence turns positions into
 * legs timed by distance over speed, with a minimum time. CheckAndStartNextTween then starts the
 * legs and raises the start event. Each finished move tween plays the next leg, and an empty queue
 * raises the finish event. Every leg also raises the turn event and, after a short delay, triggers
 * the turn animation, whose exit rotates the car 90 degrees about the vertical axis.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BoardKings.Utils.Animation;
using MideRel.Extensions;
using MideRel.JellyTween;
using MideRel.JellyTween.Base;
using MideRel.JellyTween.Base.Easing;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace BoardKings.Police
{
    public class PoliceView : View
    {
        public event Action OnPoliceTurn;
        public event Action OnPoliceFinishTweensSequence;
        public event Action OnPoliceStartTweensSequence;

        private const float MIN_TRAVEL_TIME = 0.7f;
        private static readonly int TurnTriggerName = Animator.StringToHash("Turn");
        
        [SerializeField] private float _travelSpeed = 5f;
        [SerializeField] private float _turnAnimationDuration = 0.33f;
        [SerializeField] private float _minTurnAnimationDelay = .3f;
        [SerializeField] private EaseType _easeType = EaseType.easeInOutSine;
        
        [SerializeField] private Animator _policeAnimator;
        [SerializeField] private Transform _sirenTransform;
        
        private List<PoliceTweenData> _tweenDatas = new List<PoliceTweenData>();
        private MoveTween _currentTween;
        private bool _startNextTween;

        public void InitializeTweensSequence(List<Vector3> tweenPositions)
        {
            if (tweenPositions.IsNullOrEmpty()) return;
            
            Vector3 prev = transform.position; // start is the cop's position and TweenPositions are all of the next nodes
            foreach (var pos in tweenPositions)
            {
                float dist = Vector3.Distance(prev, pos);
                // A leg takes distance over speed but never less than MIN_TRAVEL_TIME. At speed 5,
                // 10 units take 2 s, while 2 units would take 0.4 s and are raised to 0.7 s.
                float timeToTravel = Mathf.Max(dist / _travelSpeed, MIN_TRAVEL_TIME);
                _tweenDatas.Add(new PoliceTweenData(pos, timeToTravel, _easeType));
                prev = pos;
            }
            // This only arms the sequence. Legs are appended, so two calls before the start chain
            // both paths.
            _startNextTween = true;
        }

        public void CheckAndStartNextTween()
        {
            if (_startNextTween)
            {
                OnPoliceStartTweensSequence.SafeInvoke();
                
                _startNextTween = false;
                PlayNextTween();
            }
        }

        private void PlayNextTween()
        {
            if (_tweenDatas.IsNullOrEmpty())
            {
                OnPoliceFinishTweensSequence.SafeInvoke();
                return;
            }

            var data = _tweenDatas.PopFirst();
            _currentTween = Vector3JellyTween.Play<MoveTween>(gameObject, data.TargetPosition, data.TravelTime, data.EaseType);
            // The turn coroutine starts with each leg, so every leg raises one turn event.
            StartCoroutine(PlayTurnAnimation(data.TravelTime));
            _currentTween.PlayOnStart = true;

            _currentTween.OnTweenComplete = OnTweenComplete;
        }

        private void OnTweenComplete()
        {
            PlayNextTween();
        }

        private IEnumerator PlayTurnAnimation(float travelTime)
        {
            OnPoliceTurn.SafeInvoke();
            // Waits the smaller of _minTurnAnimationDelay and the leg time minus the turn
            // duration, floored at 0. A 2 s leg gives min(0.3, 1.67) = 0.3 s; a 0.5 s leg gives
            // min(0.3, 0.17) = 0.17 s.
            yield return new WaitForSeconds(Mathf.Min(_minTurnAnimationDelay, Mathf.Max(0f, travelTime - _turnAnimationDuration)));
            var openBehaviour = _policeAnimator.GetBehaviour<PoliceTurnStateMachineBehaviour>();
            // AddOnce ties exactly one rotation to this trigger; the car turns when the state
            // exits, not when it is triggered.
            openBehaviour.ExitSignal.AddOnce(TurnAnimationComplete);
            _policeAnimator.SetTrigger(TurnTriggerName);
            
            yield return null;
        }
        
        private void TurnAnimationComplete(Animator animator, AnimatorStateInfo state, int layer)
        {
            // Seen from above, this turns the car's forward 90 degrees clockwise.
            transform.forward = Quaternion.Euler(0, 90, 0) * transform.forward;
        }       

        public void SetPoliceCarRemote(bool isRemote)
        {
            _sirenTransform.gameObject.SetActive(isRemote);
        }
    }
}
