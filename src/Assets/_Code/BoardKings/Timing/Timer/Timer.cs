using System;

namespace BoardKings.Timing.Timer
{
    /// <summary>
    /// A timer run by the ITimerRunner: it calls back every interval (or once), until stopped.
    /// A timestamp timer follows the device's clock; the others follow the game's unscaled time.
    /// </summary>
    public class Timer : BaseTimer, ICyclicTimer
    {
        private readonly Action<BaseTimer> _callback;
        private readonly bool _repeat;
        private readonly bool _isTimestamp;
        private readonly DateTime _startUtc;
        private readonly float _startRealtime;

        private DateTime _nextTick;

        public event Action TimerTickOccured;

        public bool IsRunning { get; private set; }

        public Timer(float interval, Action<BaseTimer> callback, bool repeat, float waitSeconds, bool isTimestamp)
            : base(interval, DateTime.UtcNow)
        {
            _callback = callback;
            _repeat = repeat;
            _isTimestamp = isTimestamp;
            _startUtc = DateTime.UtcNow;
            _startRealtime = UnityEngine.Time.realtimeSinceStartup;

            _nextTick = waitSeconds > 0f ? _startUtc.AddSeconds(waitSeconds) : _startUtc + Interval;
            BaseTime = _nextTick - Interval;
            IsRunning = true;
        }

        protected override DateTime Now
        {
            get
            {
                if (_isTimestamp)
                {
                    return DateTime.UtcNow;
                }
                return _startUtc.AddSeconds(UnityEngine.Time.realtimeSinceStartup - _startRealtime);
            }
        }

        public override TimeSpan TimeToNextTick
        {
            get
            {
                if (!IsRunning)
                {
                    return TimeSpan.Zero;
                }
                TimeSpan left = _nextTick - Now;
                return left > TimeSpan.Zero ? left : TimeSpan.Zero;
            }
        }

        public override void ResetBase(DateTime utcBaseTime)
        {
            base.ResetBase(utcBaseTime);
            _nextTick = utcBaseTime + Interval;
        }

        public void Stop()
        {
            IsRunning = false;
        }

        /// <summary>
        /// Called by the runner every frame; ticks once when the tick time has come (missed ticks are counted by CyclesSinceBase).
        /// </summary>
        public void Update()
        {
            DateTime now = Now;
            if (!IsRunning || now < _nextTick)
            {
                return;
            }

            if (_repeat)
            {
                long missed = (now - _nextTick).Ticks / Interval.Ticks;
                _nextTick = _nextTick.AddTicks((missed + 1) * Interval.Ticks);
            }
            else
            {
                IsRunning = false;
            }

            _callback?.Invoke(this);
            TimerTickOccured?.Invoke();
        }
    }
}
