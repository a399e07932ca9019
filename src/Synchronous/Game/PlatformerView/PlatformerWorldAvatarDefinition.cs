/*
 * Serializable avatar settings: the animated prefab, plus the curve and duration used for each
 * movement step.
 */
using System;
using UnityEngine;

namespace BoardKings.Platformer
{
    [Serializable]
    public class PlatformerWorldAvatarDefinition
    {
        public Animator AvatarPrefab;
        public AnimationCurve MoveCurve;
        public float StepDuration;
    }
}
