/*
 * Popup view whose content is built on its first show from a DynamicTransitionContext. Setup
 * instantiates the bundle's transition prefab under the popup, applies the title sprite and timer
 * colors, and hides the loading indicator. Acknowledging runs the context callback and then raises
 * AcknowledgePressed, while closing raises only the event. The timer reads ENDED at zero or less.
 * The popup is scaled by the inverse of the canvas golden aspect ratio.
 */
using BoardKings.GUI.Popup;
using BoardKings.Platformer;
using BoardKings.Utils;
using System;
using Utils.GUI;
using MideRel.Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.TransitionPopup
{
    public class DynamicTransitionPopupView : PopupView,  IScreenUIAdjustable
    {
        private const string TIMER_ENDED_TEXT = "ENDED";

        [SerializeField] private PopupType _popupType;
        [SerializeField] private RectTransform _popupRectTransform;
        [SerializeField] private GameObject _loading;
        [SerializeField] private Image _titleImage;
        [SerializeField] private Text _timerLabel;
        [SerializeField] private Text _timer;

        private Action _onAcknowleged;

        public PopupType PopupType
        {
            get { return _popupType; }
        }

        public event Action AcknowledgePressed;


        private void SetUpDynamicContent(PlatformerBundle bundle, Action OnAcknowleged)
        {
            _onAcknowleged = OnAcknowleged;

            // With a null bundle the styling is skipped, but the callback is still stored and the
            // loading indicator still hidden.
            if (bundle != null)
            {
                if (bundle.TransitionPopup != null)
                {
                    Instantiate(bundle.TransitionPopup, transform);
                }

                _titleImage.sprite = bundle.GeneralDefinitions.HeadTitle;
                _timer.color = bundle.GeneralDefinitions.TimerColor;
                _timerLabel.color = bundle.GeneralDefinitions.TimerColor;
            }
            GameObjectUtils.SafeSetActive(_loading, false);
        }

        protected override void Start()
        {
            // AddOnce means content is built on the first show only, from whatever context is set
            // at that moment.
            OnShow.AddOnce(SetupContent);
            base.Start();
        }

        public void OnAcknowledged()
        {
            // The context callback runs before the event, so its effects happen before the
            // mediator's back handling.
            _onAcknowleged.SafeInvoke();
            AcknowledgePressed.SafeInvoke();
        }

        public void OnClose()
        {
            AcknowledgePressed.SafeInvoke();
        }

        public void UpdateTimerLabel(TimeSpan timeTillEnd, bool showDays = false)
        {
            // Zero or negative remaining time shows the ended text instead of a formatted
            // countdown.
            if (timeTillEnd.TotalSeconds <= 0d)
            {
                _timer.text = TIMER_ENDED_TEXT;
                return;
            }

            _timer.text = timeTillEnd.ToTimerDisplayFormat(showDays);
        }

        public void AdjustUIToScreenSize(ICanvasScreenManager canvasScreenManager)
        {
            // A golden aspect ratio of 1.25 gives a scale of 0.8 on every axis.
            float scale = 1f / canvasScreenManager.GoldenAspectRatio;
            _popupRectTransform.localScale = Vector3.one * scale;
        }

        #region Private Methods

        private void SetupContent(PopupView popupView)
        {
            // Any other context type leaves the popup unstyled, with no callback and the loading
            // indicator still active.
            DynamicTransitionContext transitionContext = Context as DynamicTransitionContext;
            if (transitionContext == null)
            {
                return;
            }

            SetUpDynamicContent(transitionContext.Bundle, transitionContext.OnAcknowlegedAction);
        }

        #endregion Private Methods
    }
}
