using MideRel.JellyTween.Base.Easing;
using UnityEngine;

namespace BoardKings.Police
{
    /// <summary>
    /// One leg of a police car's route: the position to move to, the move's duration in seconds and
    /// the easing curve.
    /// </summary>
    public struct PoliceTweenData
    {
        public Vector3 TargetPosition;
        public float TravelTime;
        public EaseType EaseType;

        public PoliceTweenData(Vector3 targetPosition, float travelTime, EaseType easeType)
        {
            TargetPosition = targetPosition;
            TravelTime = travelTime;
            EaseType = easeType;
        }
    }
}
