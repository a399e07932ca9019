/*
 * Challenge counter view whose score animation timing depends on flying resources: with them the
 * change waits 2.3 s and takes 0.4 s, and without them it starts at once with the base duration.
 */
using BoardKings.GUI;
using BoardKings.GUI.Trial;
using BoardKings.Utils.GUI;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.Challenge
{
    public class ChallengeCounterView : BaseTrialCounterView
    {
        private const float SCORE_GRADUAL_CHANGE_DURATION = 0.4f;
        private const float SCORE_GRADUAL_CHANGE_DELAY = 2.3f;

        private bool _usesFlyingResources = false;

        protected override float CounterChangeDelay { get { return _usesFlyingResources ? SCORE_GRADUAL_CHANGE_DELAY : 0f; } }
        protected override float CounterChangeDuration { get { return _usesFlyingResources ? SCORE_GRADUAL_CHANGE_DURATION : base.CounterChangeDuration; } }

        public void SetIsUsingFlyingResources(bool isUsingFlyingResources)
        {
            _usesFlyingResources = isUsingFlyingResources;
        }
    }
}
