/*
 * Serializable camera tuning: the transition curve, target position, size and timing, plus
 * acceleration, speed limits and lerp settings. The field initializers give the values a new
 * instance starts with.
 */
using System;
using UnityEngine;

namespace BoardKings.Platformer
{
    [Serializable]
    public class PlatformerWorldCameraDefinition
    {
        public AnimationCurve TransitionCurve;
        
        //Frames rate not synced to Update, so adding 2 frames variant.
        public float MaxLerpTime = 0.033333335f;
        
        public float TransitionX = 6.29f;
        public float TransitionY = 4.41f;
        public float TransitionSize = 8f;
        public float TransitionDelay = 1.3f;
        
        public float Acceleration = 1.33f;
        public float MaxSpeed = 1.23f;
        public float MaxSpeedFactor = 1;
        public float MinLerpCoefficient = 8;
        public float TransitionDuration = 1f;
        public float Size = 2.9f;
    }
}
