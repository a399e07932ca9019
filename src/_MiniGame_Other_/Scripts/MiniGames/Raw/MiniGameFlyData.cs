/*
 * Serializable flight settings: a target, flags, shaping curves and a duration of 1 second by
 * default.
 */
using System;
using UnityEngine;

namespace MiniGames
{
    [Serializable]
    public class MiniGameFlyData
    {
        public Transform Target;
        public bool CanFly;
        public bool IsFold;
        /// <summary>
        /// Every default curve is keyed at times 0 and 1. Height, rotation and side rotation stay
        /// at 0, the progression ease rises linearly from 0 to 1, and scale stays at 1.
        /// </summary>
        public AnimationCurve CurveHieght = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1, 0));

        public AnimationCurve CurveProgressionEase =
            new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));

        public AnimationCurve CurveRotation = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 0));
        public AnimationCurve CurveSideRotation = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 0));
        public AnimationCurve CurveScale = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 1));
        public float Duration = 1f;
    }
}
