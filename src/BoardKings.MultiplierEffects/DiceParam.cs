/*
 * Serializable settings for the parts of the dice effect: a trail with color, lifetime and width,
 * trail particles with multipliers, a contact burst and a contact shock, each with its own
 * IsActive switch. Default multipliers of 1 leave base values unchanged.
 */
using DG.Tweening;
using System;
using UnityEngine;

namespace BoardKings.MultiplierEffects
{
    [Serializable]
    public class ContactFxData
    {
        public short BurstCount = 1;
        public float StartSpeedMultiplier = 1f;
        public bool IsActive = true;
    }

    [Serializable]
    public class ContactShockFxData
    {
        public float LiveTime = 0.5f;
        public float StartSize = 1f;
        public bool IsActive = true;
    }

    [Serializable]
    public class TrailFxData
    {
        public Material OverridMaterial;
        public Color MainColor = Color.white;
        public float Time = 0.2f;
        public float StartWidth = 0.2f;
        public bool IsActive = true;
    }

    [Serializable]
    public class ParticalsTrailFxData
    {
        public Color StartColor = Color.white;
        public float EmissionMultiplier = 1f;
        public float SizeMultiplier = 1f;
        public float SpeedMultiplier = 1f;
        public bool IsActive = true;
    }

    public class DiceFxHelper
    {
        /// <summary>
        /// Curve holding the value 1 from time 0 to time 1.
        /// </summary>
        public static AnimationCurve CurveLinearOneOne = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 1));
    }
}
