/*
 * Shows the upcoming tournament. Initialize colours its texts, images and timer icons from the
 * visual bundle. SetUpView writes the upper-cased name and the remaining time, which
 * SetEndEventTimer refreshes afterwards. Enable and disable are reported through two signals,
 * which a mediator uses to register and unregister back handling. After each setup, the timer
 * layout group is switched on for one second and then off again.
 */
using System;
using System.Collections;

using BoardKings.Scriptables;
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.signal.impl;

using BoardKings.Utils;

namespace BoardKings.GUI.Tournament
{
    public class TournamentFutureView : strange.extensions.mediation.impl.View
    {
        [SerializeField] private Text _tournamentName;
        [SerializeField] private Image _tournamentNameBackgroundImage;
        [SerializeField] private Text _tournamentStartText;
        [SerializeField] private HorizontalLayoutGroup _timerLayoutGroup;
        [SerializeField] private Image _bottomDiv;
        [SerializeField] private Image _backgroundImage;
        [SerializeField] private Text _eventEndDescriptionText;
        [SerializeField] private Image[] _timerImages;
         
        /// <summary>
        /// Cached so the alignment coroutine reuses one wait object instead of allocating a new one
        /// on every run.
        /// </summary>
        private WaitForSeconds _oneSecondWait = new WaitForSeconds(1f);

        public readonly Signal OnViewEnabledSignal = new Signal();
        public readonly Signal OnViewDisabledSignal = new Signal();

        public void Initialize(ScriptableTournamentBundle visualConfiguration)
        {
            _tournamentName.color = visualConfiguration.FutureTournamentNameColor;
            _tournamentNameBackgroundImage.color = visualConfiguration.FutureTournamentNameBackgroundColor;
            _tournamentStartText.color = visualConfiguration.UITimerTextColor;
            _bottomDiv.color = visualConfiguration.DivColor;
            _backgroundImage.sprite = visualConfiguration.FutureTournamentBackgroundImageSprite;
            _eventEndDescriptionText.color = visualConfiguration.UITimerEndsInTextColor;

            foreach(Image image in _timerImages)
            {
                image.color = visualConfiguration.UITimerEndsInTextColor;
            }
        }

        public void SetUpView(TimeSpan timeUntilEventEnd, string tournamentName)
        {
            SetEndEventTimer(timeUntilEventEnd);

            // ToUpperInvariant gives the same casing whatever the device culture; tournamentName
            // must not be null.
            _tournamentName.text = tournamentName.ToUpperInvariant();
            // Each call starts a new coroutine, and overlapping runs each switch the layout group
            // off when their own second ends.
            StartCoroutine(AlignTimerText());
        }

        public void SetEndEventTimer(TimeSpan timeUntilEventEnd)
        {
            _tournamentStartText.text = StringFormattingUtils.ToTimerDisplayFormat(timeUntilEventEnd, true);
        }

        protected override void OnEnable()
        {
            // Fired on every activation, so listeners can register back handling and refill the
            // view each time it becomes active.
            OnViewEnabledSignal.Dispatch();
        }

        protected override void OnDisable()
        {
            OnViewDisabledSignal.Dispatch();
        }

        private IEnumerator AlignTimerText()
        {
            // While enabled, the layout group positions the timer pieces; once it is switched off,
            // they stay where it last placed them.
            _timerLayoutGroup.enabled = true;

            yield return _oneSecondWait;
            _timerLayoutGroup.enabled = false;
        }
    }
}
