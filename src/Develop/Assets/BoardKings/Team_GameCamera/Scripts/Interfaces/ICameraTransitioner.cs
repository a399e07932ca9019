/*
 * Starts Unity coroutines that move between cameras over a duration with an easing curve: between
 * two given cameras, or from the main camera to a camera, or from a camera back to the main
 * camera.
 */
using UnityEngine;

namespace BoardKings.GameCamera
{
    public interface ICameraTransitioner
    {
        Coroutine Transition(AnimationCurve CurveEase, float processDuration, Camera fromCamera, Camera targetCamera);
        Coroutine TransitionMainTo(AnimationCurve CurveEase, float processDuration, Camera toCamera);
        Coroutine TransitionMainFrom(AnimationCurve CurveEase, float processDuration, Camera fromCamera);
    }
}
