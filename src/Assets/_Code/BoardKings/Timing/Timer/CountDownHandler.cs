/*
 * Counts down whole seconds on a repeating one-second timer from the runner. Each tick decrements
 * RemainingTimeInSeconds; on reaching zero the timer is stopped and the complete handler runs, and
 * the tick handler runs after that on every tick, including the last. StopCountDown ends early,
 * zeroing the count without calling the complete handler.
 */
using System;
using MideRel.Extensions;

namespace BoardKings.Timing.Timer
{
    public class CountDownHandler
    {
        public int RemainingTimeInSeconds { get; private set; }

        public Timer CountDownTimer { get; private set; }

        private Action _onCompleteHandler;

        private Action _onTickHandler;

        public CountDownHandler(ITimerRunner timerRunner, int time, Action OnTickHandler = null,Action OnCompleteHandler = null)
        {
            _onTickHandler = OnTickHandler;
            _onCompleteHandler = OnCompleteHandler;
            RemainingTimeInSeconds = time;
            CountDownTimer = timerRunner.FireTimer(1, (timer) =>
            {
                OnTimerTick();
            }, true, 0f, true);
        }

        public void StopCountDown()
        {
            StopTimer();
        }

        private void OnTimerTick()
        {
            RemainingTimeInSeconds--;
            // Example: a start of 3 ticks to 2, 1, then 0, where the timer stops and the complete
            // handler runs before the final tick handler call; a start of 0 or less ends on the
            // first tick.
            if (RemainingTimeInSeconds <= 0)
            {
                HandleTimerDone();
            }

            _onTickHandler.SafeInvoke();
        }

        private void HandleTimerDone()
        {
            StopTimer();
            _onCompleteHandler.SafeInvoke();
        }

        private void StopTimer()
        {
            // Zeroed even when the timer is already gone, so a stopped countdown always reports 0.
            RemainingTimeInSeconds = 0;
            if (CountDownTimer == null)
            {
                return;
            }

            CountDownTimer.Stop();
            CountDownTimer = null;
        }

    }
}
