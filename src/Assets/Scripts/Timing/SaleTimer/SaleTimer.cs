/*
 * Tracks the time left until a sale ends, measured against server time, and pushes it to
 * registered consumers once a second. The constructor computes the remaining span; when it is
 * positive it fills _timeSpan right away and starts a repeating one-second timer whose ticks rerun
 * UpdateTimer. Each tick sends the new span to every live consumer, or, once the span reaches
 * zero, stops the timer and sends the sale end instead. Consumers added after the end, or after
 * Dispose, get SetSaleEnd at once and are not kept.
 */
using System;
using System.Collections.Generic;
using BoardKings.Timing.Timer;


namespace BoardKings.Timing.SaleTimer
{
    public class SaleTimer
    {
        private ITimerRunner _timeRunner;
        private IServerTimeTranslator _timeTranslator;

        private Timer.Timer _tickerTimer;
        private TimeSpan _timeSpan;

        private long _offerTimeStamp;
        private bool _isRunning;

        private List<ISaleTimerConsumer> _consumers = new List<ISaleTimerConsumer>();

        public SaleTimer(ITimerRunner timeRunner, IServerTimeTranslator timeTranslator, long saleEndTimeStampTicks)
        {
            _timeRunner = timeRunner;
            _timeTranslator = timeTranslator;
            // Sale end timestamp; every update measures the gap from translated server time to
            // this value.
            _offerTimeStamp = saleEndTimeStampTicks;

            SetUpTimer();
        }

        public void AddConsumer(ISaleTimerConsumer consumer)
        {
            // A running timer keeps the consumer for later ticks and gives it the latest span at
            // once, so it does not wait up to a second for its first value.
            if (_isRunning)
            {
                _consumers.Add(consumer);
                consumer.SetSaleTime(_timeSpan);
            }
            else
            {
                // After the end the consumer is told once and not stored, so it gets no further
                // calls.
                consumer.SetSaleEnd();
            }
        }

        public void Dispose()
        {
            if (_tickerTimer != null)
            {
                _tickerTimer.Stop();
                _tickerTimer = null;
            }

            _isRunning = false;
            // Clearing the list and _isRunning makes any later AddConsumer call answer with
            // SetSaleEnd at once.
            _consumers.Clear();
        }

        private void SetUpTimer()
        {
            TimeSpan timeDelta = TimestampUtil.GetTimeSpanBetweenServerTimeAndParam(_timeTranslator,
                _offerTimeStamp);
            // Example: a sale ending 90 seconds after the current server time gives a positive
            // delta and the timer starts; an end already reached gives zero or less and nothing
            // runs.
            _isRunning = timeDelta > TimeSpan.Zero;
            if (_isRunning)
            {
                // Runs before FireTimer so _timeSpan already holds a value for consumers added
                // before the first tick.
                UpdateTimer();
                // One-second repeating interval; the handle is kept so UpdateTimer and Dispose can
                // stop it.
                _tickerTimer = _timeRunner.FireTimer(1f, TimerUpdate, true, 0f, false);
            }
        }

        private void TimerUpdate(Timer.BaseTimer timer)
        {
            UpdateTimer();
        }

        private void UpdateTimer()
        {
            _timeSpan = TimestampUtil.GetTimeSpanBetweenServerTimeAndParam(_timeTranslator, _offerTimeStamp);

            // A span at or below zero ends the sale: the timer is stopped and _isRunning cleared,
            // so the loop below sends SetSaleEnd to every remaining consumer on this same pass.
            if (_timeSpan <= TimeSpan.Zero)
            {
                _tickerTimer.Stop();
                _tickerTimer = null;
                _isRunning = false;
            }

            // Walks backwards so RemoveAt does not shift unvisited entries and skip one.
            for (var i = _consumers.Count - 1; i >= 0; i--)
            {
                // The Equals check catches objects that compare equal to null while the reference
                // is set, as destroyed Unity objects do; such consumers are dropped instead of
                // called.
                if (_consumers[i] == null || _consumers[i].Equals(null))
                {
                    _consumers.RemoveAt(i);
                    continue;
                }

                if (_isRunning)
                {
                    _consumers[i].SetSaleTime(_timeSpan);
                }
                else
                {
                    _consumers[i].SetSaleEnd();
                }
            }
        }

    }
}
