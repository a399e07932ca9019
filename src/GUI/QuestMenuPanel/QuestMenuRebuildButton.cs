/*
 * Shows the countdown and the shrinking gem cost of a quick recovery. Initialize switches to the
 * timer view, resets the payload's VisualPrice and works out the end time. It ticks once so the
 * labels are filled at once, then registers a one-second timer that keeps calling TickTimer until
 * time runs out or the object is disabled. Each tick writes the current gem cost into the shared
 * VisualPrice.
 */
using System;
using BoardKings.MissionPanel;
using BoardKings.Scriptables;
using BoardKings.Utils;
using BoardKings.Utils.GUI;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.QuestMenuPanel
{
    public class QuestMenuRebuildButton : QuestMenuAnimatedButton
    {
        /// <summary>
        /// Only the Hours, Minutes and Seconds parts of the TimeSpan are shown, so whole days do
        /// not appear: 1 day 2 hours reads as 02:00:00.
        /// </summary>
        const string TICKER_TEXT_FORMAT = "{0:00}:{1:00}:{2:00}";
        
        [SerializeField] Text _timeLabel;
        
        [SerializeField] Text _costLabel;
        [SerializeField] Color _defaultCostColor;
        
        [SerializeField] GameObject _freeContent;
        [SerializeField] GameObject _timeContent;

        long _startTime;
        long _endTime;
        long _totalWaitTime;

        Timing.Timer.Timer _tickerTimer;

        public override void Initialize(MissionData payload)
        {
            base.Initialize(payload);

            _timeContent.SetActive(true);
            _freeContent.SetActive(false);
            
            // SetupVisualPrice must come before TickTimer, because TickTimer writes into
            // payload.VisualPrice.
            SetupVisualPrice(payload);
            SetupTime(payload);
            TickTimer(payload);
            SetupTimer(payload);
        }

        /// <summary>
        /// Stops the ticking timer so it does not keep updating labels while the button is hidden.
        /// </summary>
        void OnDisable()
        {
            StopTimer();
        }

        void SetupVisualPrice(MissionData payload)
        {
            payload.VisualPrice = new BoardKings.Economy.BKResource();
        }

        void SetupTime(MissionData payload)
        {
            _startTime = payload.UpgradeData.QuickRecoveryStartedTimeStamp.Value;
            _endTime = payload.QuestModel.CalculateQuickRecoveryEndTime(payload.LoginSettingsModel.LoginSettings.BuildingFormula, 
                                                                        payload.UpgradeData, 
                                                                        _startTime);
            
            // Full length of the recovery: a start of 1000 and an end of 4600 give 3600. The price
            // below is computed from this total on every tick.
            _totalWaitTime = _endTime - _startTime;
        }

        void SetupTimer(MissionData payload)
        {
            _tickerTimer = payload.TimeRunner.FireTimer(1f, timer => TickTimer(payload), true, 0f, false);
        }

        void TickTimer(MissionData payload)
        {
            var timeLeft = payload.QuestModel.TimeToRecoveryEnd(_endTime);
            var fullPrice = GetLeftoverPrice(payload);
            
            var canAfford = fullPrice <= payload.PlayerResources.PremiumCurrency;

            payload.VisualPrice.PremiumCurrency = fullPrice;
            UpdateCost(fullPrice, canAfford);
            
            // At zero or below the timer stops, the label shows 00:00:00, and UpdateTime swaps to
            // the free content.
            if (timeLeft <= TimeSpan.Zero)
            {
                StopTimer();
                UpdateTime(TimeSpan.Zero);
                return;
            }
            
            UpdateTime(timeLeft);
        }

        /// <summary>
        /// The quest model receives the building formula, the upgrade data and the total wait; the
        /// time left is not passed.
        /// </summary>
        int GetLeftoverPrice(MissionData payload)
        {
            return payload.QuestModel.CalculateQuickRecoveryQuestCurrentPrice(payload.LoginSettingsModel.LoginSettings.BuildingFormula, 
                                                                              payload.UpgradeData, 
                                                                              _totalWaitTime);
        }

        void UpdateCost(int gemCost, bool canAfford)
        {
            _costLabel.text = StringFormattingUtils.GetCommaCurrency(gemCost);
            // canAfford is true when the cost does not exceed the premium currency owned.
            _costLabel.color = canAfford ? _defaultCostColor : BKGraphicSettings.Settings.GetColor(BKColorType.NotEnoughRss);
        }

        void UpdateTime(TimeSpan timeLeft)
        {
            _timeLabel.text = string.Format(TICKER_TEXT_FORMAT, timeLeft.Hours, timeLeft.Minutes, timeLeft.Seconds);

            // Once shown, the free content stays until Initialize switches back to the time
            // content.
            if (timeLeft <= TimeSpan.Zero)
            {
                _timeContent.SetActive(false);
                _freeContent.SetActive(true);
            }
        }

        void StopTimer()
        {
            // Clearing the reference makes a second call, such as OnDisable after the timer has
            // expired, do nothing.
            if (_tickerTimer != null)
            {
                _tickerTimer.Stop();
                _tickerTimer = null;
            }
        }
    }
}
