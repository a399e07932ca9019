/*
 * Runs the preloader screen. Setup hides the login buttons, caches an app-start analytics event
 * and, after a 0.4 s pause, picks a session type. It uses a pending logout choice first, then the
 * saved last-used type, and otherwise shows the buttons. A choice, by click or automatic, is
 * stored in the loading context and saved, then the main scene loads and an empty progress bar
 * follows the loading service. The bootstrap object is kept across the scene load and destroyed
 * once loading completes and the screen fades out.
 */
using BoardKings.Analytics.Events.Preloading;
using BoardKings.Game;
using BoardKings.Logs;
using MideRel.Logs;
using MideRel.SaveManger;
using strange.extensions.mediation.impl;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace BoardKings.Preloader.UI
{
    public class PreloaderUIMediator : Mediator
    {
        private const string LOGGER_PREFIX = "Preloader";
        private const string MAIN_SCENE_NAME = "main_scene";
        private const float PAUSE_BEFORE_LOGIN_CONTROLS = 0.4f;

        [Inject] public BKLoadingContext LoadingContext { get; private set; }
        [Inject] public IBKLoadingService LoadingService { get; private set; }
        [Inject] public PreloaderUIView MediatedPreloaderUIView { get; private set; }

        [Inject] public IBKLoggingService BKLoggingService { get; private set; }

        private IJellyLogger _logger;
        private BKPreloaderBootstrap _bootstrapContainer;

        #region Mono

        /// <summary>
        /// PostConstruct runs after injection, so the logging service and view are already set
        /// here. Analytics events are only added to a list on the loading context.
        /// </summary>
        [PostConstruct]
        public void Setup()
        {
            _logger = BKLoggingService.GetLogger(LOGGER_PREFIX);
            
            MediatedPreloaderUIView.HideLoginSelectionControls();

            StartCoroutine(SetupCoroutine());
            
            CacheStartAnalyticsEvent();
        }

        #endregion

        #region Base

        public override void OnRegister()
        {
            LoadingService.ProgressUpdated += OnProgressUpdated;
            LoadingService.ProgressComplete += OnProgressComplete;
            MediatedPreloaderUIView.OnSessionTypeSelect += OnSelectSessionType;
            // The bootstrap owns the preloader context, so it is kept through the main scene load;
            // OnFadeOutComplete destroys it.
            _bootstrapContainer = FindObjectOfType<BKPreloaderBootstrap>();
            DontDestroyOnLoad(_bootstrapContainer.gameObject);
        }

        public override void OnRemove()
        {
            LoadingService.ProgressUpdated -= OnProgressUpdated;
            LoadingService.ProgressComplete -= OnProgressComplete;
            MediatedPreloaderUIView.OnSessionTypeSelect -= OnSelectSessionType;
        }

        #endregion

        #region Login

        private BKSessionType? LoadLastUsedSessionType()
        {
            var savedSessionTypeInt =
                JellySaveManager.Load(PreloaderUtils.PLAYER_PREFS_LAST_USED_SESSION_TYPE, -1);

            // Negative values mean no saved type; they include the -1 written for null and the -1
            // fallback passed above.
            if (savedSessionTypeInt < 0) return null;

            var savedSessionType = (BKSessionType)savedSessionTypeInt;
            return savedSessionType;
        }

        /// <summary>
        /// A logout context value or a saved value of ManualLoginSelection also leads to the
        /// buttons being shown.
        /// </summary>
        private BKSessionType GetAutomaticLoginSessionType()
        {
            if (BKLogoutContext.AutoUseSessionType != null)
            {
                return BKLogoutContext.AutoUseSessionType.Value;
            }

            var lastUsedSessionType = LoadLastUsedSessionType();
            if (lastUsedSessionType != null)
            {
                return lastUsedSessionType.Value;
            }

            return BKSessionType.ManualLoginSelection;
        }

        #endregion
        
        private IEnumerator SetupCoroutine()
        {
            // The pause comes before the choice, so automatic logins also wait 0.4 s.
            yield return new WaitForSeconds(PAUSE_BEFORE_LOGIN_CONTROLS);

            var autoLoginSessionType = GetAutomaticLoginSessionType();
            if (autoLoginSessionType == BKSessionType.ManualLoginSelection)
            {
                _logger.Log("Displaying login selection options");
                MediatedPreloaderUIView.ShowLoginSelectionControls();
            }
            else
            {
                _logger.Log($"Auto-connecting to to session: {autoLoginSessionType}");
                SelectSessionType(autoLoginSessionType);
            }
        }

        private void OnProgressUpdated(float progress)
        {
            MediatedPreloaderUIView.SetProgressSliderValue(progress);
        }
        
        private void OnProgressComplete()
        {
            CompleteLoadingAndRevealGame();
        }

        private void ShowEmptyProgressBar()
        {
            MediatedPreloaderUIView.SetProgressSliderValue(0);
            MediatedPreloaderUIView.SetProgressSliderVisibility(true);
        }
        
        private void OnSelectSessionType(BKSessionType sessionType)
        {
            CacheButtonsAnalyticsEvent(sessionType);
            SelectSessionType(sessionType);
        }

        /// <summary>
        /// The type is set on the loading context and saved before LoadScene. Unity finishes that
        /// load on a later frame, so the UI switch below still runs on this screen.
        /// </summary>
        private void SelectSessionType(BKSessionType sessionType)
        {
            LoadingContext.SessionType = sessionType;

            PreloaderUtils.SaveLastUsedSessionType(sessionType);

            SceneManager.LoadScene(MAIN_SCENE_NAME);

            MediatedPreloaderUIView.HideLoginSelectionControls();
            ShowEmptyProgressBar();
        }

        #region Analytics
        
        private void CacheStartAnalyticsEvent()
        {
            var analyticsEvent = new BKAnalyticsEventApplicationStart();
            CachePreloadingAnalyticsEvent(analyticsEvent);
        }
        
        /// <summary>
        /// Only button presses cache this event; automatic logins call SelectSessionType directly
        /// and skip it.
        /// </summary>
        private void CacheButtonsAnalyticsEvent(BKSessionType sessionType)
        {
            var analyticsEvent = new BKAnalyticsEventLoginButtonsPressed(sessionType);
            CachePreloadingAnalyticsEvent(analyticsEvent);
        }

        private void CachePreloadingAnalyticsEvent(BaseBKPreloadAnalyticsEvent analyticsEvent)
        {
            LoadingContext.CachedPreloadAnalyticsEvents.Add(analyticsEvent);
        }
        
        #endregion

        private void CompleteLoadingAndRevealGame()
        {
            MediatedPreloaderUIView.FadeOut(OnFadeOutComplete);
        }

        /// <summary>
        /// This runs only after the fade, so the screen disappears before the bootstrap kept in
        /// OnRegister is destroyed.
        /// </summary>
        private void OnFadeOutComplete()
        {
            Destroy(_bootstrapContainer.gameObject);
        }
    }
}
