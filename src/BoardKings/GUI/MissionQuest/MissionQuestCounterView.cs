/*
 * Mission quest version of the base counter view. Counter changes animate over 0.25 seconds with
 * no delay, and the timer label switches to the ended text once no time remains.
 */
using System;
using BoardKings.Analytics;
using BoardKings.GUI.Counter;
using BoardKings.MissonQuest.Signals;
using BoardKings.MissonQuest;
using BoardKings.MissonQuest.Service;
using BoardKings.Utils;
using BoardKings.Utils.GUI;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.MissionQuest
{
    public class MissionQuestCounterView : BaseCounterView
    {
        private const float COUNTER_UPDATE_DELAY = 0;
        private const float COUNTER_UPDATE_DURATION = 0.25f;

        protected override float CounterChangeDelay
        {
            get { return COUNTER_UPDATE_DELAY; }
        }

        protected override float CounterChangeDuration
        {
            get { return COUNTER_UPDATE_DURATION; }
        }

        public override void UpdateTimerLabel(TimeSpan timeTillEnd)
        {
            // Zero or negative time sets the inherited _countEnded flag; for example, both 0 s and
            // -3 s count as ended.
            if (timeTillEnd.TotalSeconds <= 0)
            {
                _countEnded = true;
                _timerLabel.text = TIMER_ENDED_TEXT;
            }
            else
            {
                _timerLabel.text = timeTillEnd.ToTimerDisplayFormat(true);
            }
        }
    }
}
