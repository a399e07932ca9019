/*
 * Runs the no-connection popup. Each time it is shown, the connectivity service's retry count
 * decides whether try again can be pressed at once or only after a ten-second countdown. With a
 * count of zero the try-again text is shown and the button is enabled. After a failed retry the
 * timer replaces that text, the button is disabled, and a coroutine on the view counts down in
 * mm:ss before restoring the text and the button. Pressing the button when the internet is
 * reachable reports the popup closed, stops the timer and closes the view. When it is not
 * reachable, the press raises the count and re-runs the show logic.
 */
using System;
using System.Collections;
using BoardKings.Game.Communication;
using BoardKings.Utils.DelayDispatch;
using UnityEngine;

namespace BoardKings.GUI.Popup
{
    public class PopupNoConnectionMediator : BaseReportingPopupMediator
    {
        public const int RETRY_CONNECTION_TIMEOUT = 10; //seconds

        private const string TRY_AGAIN_BUTTON_NAME = "tryAgainButton";
        private const string TRY_AGAIN_TIMER_NAME = "tryAgainTimer";
        private const string TRY_AGAIN_TEXT_NAME = "tryAgainText";

        [Inject]
        public IConnectivityService ConnectivityService { get; private set; }

        [Inject]
        public PopupNoConnectionView MediatedPopupView { get; private set; }

        [Inject]
        public IDelayedDispatcher DelayedDispatcher { get; private set; }

        protected override PopupType PopupType { get { return PopupType.NoConnection; } }

        protected override PopupView MediatedBasePopupView
        {
            get { return MediatedPopupView; }
        }

        /// <summary>
        /// Handle of the countdown started on the popup view, kept so that StopTimer has something
        /// to stop.
        /// </summary>
        private Coroutine _timeOutCoroutine = null;
        

        protected override void OnInitialize()
        {
            var config = new PopupConfig();
            config.SetOnClick(TRY_AGAIN_BUTTON_NAME, OnClick);
            config.ApplyToPopup(MediatedPopupView);

            MediatedPopupView.OnShow.AddListener(OnShowPopup);
        }

        private void OnClick()
        {
            if (ConnectivityService.IsInternetReachable)
            {
                ConnectionResumed();
            }
            else
            {
                // Raising the count makes the following OnShowPopup take the countdown path.
                ConnectivityService.ConnectionRetryCount++;
                StopTimer();
                OnShowPopup(MediatedPopupView);
            }
        }

        private void ConnectionResumed()
        {
            ReportClosed(PopupActionType.Closed);
            StopTimer();
            MediatedBasePopupView.Close();
        }

        private void StopTimer()
        {
            if (_timeOutCoroutine == null)
            {
                return;
            }

            StopCoroutine(_timeOutCoroutine);
        }

        private void OnShowPopup(PopupView popupView)
        {
            // With a count of 0, the text is shown, the button is enabled and the method returns.
            // With a count of 1 or more, the timer is shown, the button is disabled and a
            // countdown starts.
            bool shouldWaitForTryAgainButton = (ConnectivityService.ConnectionRetryCount != 0);

            popupView.GetElement(TRY_AGAIN_TIMER_NAME).SetVisible(shouldWaitForTryAgainButton);
            popupView.GetElement(TRY_AGAIN_TEXT_NAME).SetVisible(!shouldWaitForTryAgainButton);

            popupView.GetElement(TRY_AGAIN_BUTTON_NAME).SetInteractable(!shouldWaitForTryAgainButton);

            if (!shouldWaitForTryAgainButton)
            {
                return;
            }

            // Started on the view, so it runs on that MonoBehaviour and stops if the view's
            // GameObject is deactivated.
            _timeOutCoroutine = popupView.StartCoroutine(TimeoutCountdownCoro(popupView,
                TRY_AGAIN_TIMER_NAME,
                TRY_AGAIN_TEXT_NAME,
                RETRY_CONNECTION_TIMEOUT));
        }

        IEnumerator TimeoutCountdownCoro(PopupView popup,
            string timeoutTextElementName,
            string tryAgainTextElementName,
            int secondsTimeout)
        {
            var startTime = Time.time;
            var remainingTime = (float)secondsTimeout;

            // With a timeout of 10, the first frame shows "00:10". At 3.4 s elapsed the floor is
            // 3, so 7 is shown on the next frame. The loop ends once the floored elapsed time
            // reaches 10.
            while (remainingTime > 0)
            {
                TimeSpan remainingTimespan = TimeSpan.FromSeconds(remainingTime);
                // D2 pads each part to two digits, so 7 seconds becomes "00:07".
                string formattedTime = string.Format("{0:D2}:{1:D2}", remainingTimespan.Minutes, remainingTimespan.Seconds);

                popup.GetElement(timeoutTextElementName).SetText(formattedTime);
                
                // Computed after the label is set, so the text trails the true remaining time by
                // one frame.
                remainingTime = secondsTimeout - Mathf.Floor(Time.time - startTime);

                // Waiting for the end of frame once per loop iteration updates the label every
                // frame.
                yield return new WaitForEndOfFrame();
            }

            // Once the countdown ends, the state of a first show is restored: the timer is hidden,
            // the try-again text is shown and the button is enabled.
            popup.GetElement(timeoutTextElementName).SetVisible(false);
            popup.GetElement(tryAgainTextElementName).SetVisible(true);
            popup.GetElement(TRY_AGAIN_BUTTON_NAME).SetInteractable(true);
            yield return null;
        }
    }
}
