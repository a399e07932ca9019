/*
 * Serializable settings for moving one RectTransform through a sequence of path sections, each
 * ending at a GameObject's position.
 */
using System;

using UnityEngine;

namespace BoardKings.Effects
{
    [Serializable]
    public class UIElementPathAnimationData
    {
        public RectTransform UIElement;
        public AnimationPathItem[] UIPath;
    }

    [Serializable]
    public class AnimationPathItem
    {
        public GameObject EndPoint;

        public float DelayBeforeNextSection;
        public float YOffsetMultiplier;
        public float AnimationDuration;
        
        public bool NotifyProgression;
        public float ProgressionNotificiationFrequency;
        public Action<float> OnSectionProgression;

        /// <summary>
        /// Defaults to a flat curve that is 0 at both ends, so a section adds no vertical arc
        /// unless this is edited.
        /// </summary>
        public AnimationCurve YAxisOffsetCurve = AnimationCurve.Linear(0, 0, 1, 0);
        /// <summary>
        /// Defaults to a straight 0-to-1 ramp, so progress along the section equals the elapsed
        /// time fraction.
        /// </summary>
        public AnimationCurve ProgressEasingCurve = AnimationCurve.Linear(0, 0, 1, 1);
    }
}
