/*
 * A Unity component that keeps each fired timer in a list, updates every one of them once per
 * frame and drops those that have stopped running.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BoardKings.Timing.Timer
{
    /// <summary>
    /// Runs the game's timers from the frame loop.
    /// </summary>
    public class TimerRunner : MonoBehaviour, ITimerRunner
    {
        private readonly List<Timer> _timers = new List<Timer>();

        public Timer FireTimer(float interval, Action<BaseTimer> callback, bool repeat = false, float waitSeconds = 0f, bool isTimestamp = false)
        {
            var timer = new Timer(interval, callback, repeat, waitSeconds, isTimestamp);
            _timers.Add(timer);
            return timer;
        }

        protected void Update()
        {
            // Iterates over a copy, so a callback that fires a new timer doesn't change the list
            // during the loop. A timer added that way gets its first update on the next frame.
            foreach (Timer timer in _timers.ToArray())
            {
                timer.Update();
            }

            // Runs after all the updates, so stopped timers and finished one-shot timers are
            // removed in the same frame.
            _timers.RemoveAll(timer => !timer.IsRunning);
        }
    }
}
