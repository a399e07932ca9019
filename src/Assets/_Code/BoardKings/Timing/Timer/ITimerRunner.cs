/*
 * Creates a timer that the runner drives each frame and returns it to the caller.
 */
using System;

namespace BoardKings.Timing.Timer
{
    public interface ITimerRunner
    {
        Timer FireTimer(float interval, Action<BaseTimer> callback, bool repeat = false, float waitSeconds = 0f, bool isTimestamp = false);
    }
}
