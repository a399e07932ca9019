/*
 * View for the new mayor bunny with two speed settings: the default move speed captured at
 * initialization, and an inspector-set transition speed paired with its own walk animation speed.
 * PrepareForTransition switches to the transition pair, and ResetBunnyToDefault returns to the
 * captured speed with animation speed 1.
 */
using System;
using BoardKings.QuestBunnies;
using UnityEngine;

namespace BoardKings.DependencyBunnies
{
    public class NewMayorBunnyView : BaseActorBunnyView
    {
        public override QuestBunnyType BunnyType => QuestBunnyType.NewMayor;

        public float DistanceFromPlayer =>  _distanceFromPlayerLeft;
        public Vector3 TransitionBorderDirection => _transitionBorderDirection;
        public Vector3 BunnyPositionRelativeToBorder => _bunnyOffsetFromTransitionBorder;
        
        [SerializeField] private Vector3 _transitionBorderDirection;
        [SerializeField] private Vector3 _bunnyOffsetFromTransitionBorder;
        [SerializeField] private float _midTransitionSpeed;
        [SerializeField] private float _transitionWalkAnimationSpeed;
        [SerializeField] private float _distanceFromPlayerLeft;
        
        private float _defaultSpeed;

        public override void InitializeAsDefault(IQuestBunnyLocationProvider locationProvider, GameObject bunny = null, Action onLifecycleEnded = null, bool startAtPosition = false)
        {
            // MoveSpeed is captured before base initialization; until this runs, _defaultSpeed is
            // 0, so ResetBunnyToDefault would apply 0.
            _defaultSpeed = MoveSpeed;
            base.InitializeAsDefault(locationProvider, bunny, onLifecycleEnded, startAtPosition);
        }

        public void ResetBunnyToDefault()
        {
            SetBunnySpeed(_defaultSpeed, 1f);
        }
        
        public void PrepareForTransition()
        {
            SetBunnySpeed(_midTransitionSpeed, _transitionWalkAnimationSpeed);
        }
    }
}
