/*
 * Shows a tournament that has not started yet: its name in upper case, a countdown to its start
 * and themed colours and background. Initialize applies the colours and background from a
 * ScriptableTournamentBundle. SetUpView fills in the texts and briefly runs the timer layout.
 * SetEndEventTimer can be called again on its own to refresh only the countdown text. Enabling or
 * disabling the GameObject dispatches a signal so listeners can start or stop their updates.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using BoardKings.Utils;
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;
using BoardKings.Player.Profile;
using BoardKings.Scriptables;

namespace BoardKings.GUI.Trial.Tournament
{
    public class TournamentFutureView : View
    {
        #region Parameters

        [SerializeField]
        Text _tournamentName;

        [SerializeField]
        Image _tournamentNameBackgroundImage;

        [SerializeField]
        Text _tournamentStartText;

        [SerializeField]
        HorizontalLayoutGroup _timerLayoutGroup;

        [SerializeField]
        Image _bottomDiv;

        [SerializeField]
        Image _backgroundImage;

        [SerializeField]
        Text _eventEndDescriptionText;

        /// <summary>
        /// Every image here is tinted with the same "ends in" colour as the description text during
        /// Initialize.
        /// </summary>
        [SerializeField]
        Image[] _timerImages;

        #endregion

        #region Signals

        /// <summary>
        /// Dispatched from OnEnable and OnDisable, with no payload; listeners only learn that the
        /// visibility changed.
        /// </summary>
        public readonly Signal OnViewEnabledSignal = new Signal();
        public readonly Signal OnViewDisabledSignal = new Signal();

        #endregion

        /// <summary>
        /// Cached so each AlignTimerText run reuses one wait object instead of allocating a new
        /// one.
        /// </summary>
        WaitForSeconds _oneSecondWait = new WaitForSeconds(1f);

        #region Methods

        /// <summary>
        /// Only sets colours and the background sprite, so it can run before or after SetUpView;
        /// texts are left untouched.
        /// </summary>
        public void Initialize(ScriptableTournamentBundle visualConfiguration)
        {
            _tournamentName.color = visualConfiguration.FutureTournamentNameColor;
            _tournamentNameBackgroundImage.color = visualConfiguration.FutureTournamentNameBackgroundColor;

            _tournamentStartText.color = visualConfiguration.UITimerTextColor;
            _bottomDiv.color = visualConfiguration.DivColor;
            _backgroundImage.sprite = visualConfiguration.FutureTournamentBackgroundImageSprite;

            _eventEndDescriptionText.color = visualConfiguration.UITimerEndsInTextColor;

            foreach (var timerImage in _timerImages)
            {
                timerImage.color = visualConfiguration.UITimerEndsInTextColor;
            }
        }

        /// <summary>
        /// The tournament name must not be null, because ToUpperInvariant is called on it. Each
        /// call starts a new AlignTimerText coroutine, so the GameObject must be active.
        /// </summary>
        public void SetUpView(TimeSpan timeUntilEventEnd, string tournamentName)
        {
            SetEndEventTimer(timeUntilEventEnd);
            _tournamentName.text = tournamentName.ToUpperInvariant();
            StartCoroutine(AlignTimerText());
        }

        public void SetEndEventTimer(TimeSpan timeUntilEventEnd)
        {
            // Texts with collapseWhenEmpty set to true come from the shared timer formatter; only
            // this text changes, so the layout is not run again.
            _tournamentStartText.text = timeUntilEventEnd.ToTimerDisplayFormat(collapseWhenEmpty: true);
        }

        protected override void OnEnable()
        {
            OnViewEnabledSignal.Dispatch();
        }

        protected override void OnDisable()
        {
            OnViewDisabledSignal.Dispatch();
        }

        /// <summary>
        /// Keeps the horizontal layout group on for one second so it arranges the timer pieces,
        /// then turns it off so Unity stops rebuilding that layout on later timer text updates.
        /// </summary>
        IEnumerator AlignTimerText()
        {
            _timerLayoutGroup.enabled = true;
            yield return _oneSecondWait;
            _timerLayoutGroup.enabled = false;
        }

        #endregion
    }
}
