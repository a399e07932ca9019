/*
 * Cycles Unity's global Time.timeScale through 1, 2, 5 and 0.25 on each panel click and shows the
 * current factor on the view.
 */
using strange.extensions.mediation.impl;
using UnityEngine;

namespace BoardKings.GUI.AdminPanel
{
    public class TimeSpeedPanelMediator : Mediator
    {
        private int _currentSpeedStepIndex;
        /// <summary>
        /// The order of the cycle; index 0 is applied on register.
        /// </summary>
        private readonly float[] _speedSteps = {1f, 2f, 5, .25f};

        [Inject] public TimeSpeedPanelView MediatedTimeSpeedPanel { get; set; }

        public override void OnRegister()
        {
            MediatedTimeSpeedPanel.OnToggledTimeSpeed.AddListener(() =>
            {
                // From 1x a click goes to 2x, then 5x, then 0.25x, then wraps back to index 0.
                _currentSpeedStepIndex++;
                _currentSpeedStepIndex = _currentSpeedStepIndex % _speedSteps.Length;
                var newTimescale = _speedSteps[_currentSpeedStepIndex];
                SetTimescale(newTimescale);
            });
            // Applies 1x at start so the label and the time scale agree before the first click.
            SetTimescale(_speedSteps[_currentSpeedStepIndex]);
        }

        private void SetTimescale(float timescale)
        {
            Time.timeScale = timescale;
            MediatedTimeSpeedPanel.SetTimeScale(timescale);
        }
    }
}
