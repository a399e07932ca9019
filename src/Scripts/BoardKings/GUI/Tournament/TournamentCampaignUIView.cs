/*
 * Drives the tournament campaign popup, which holds three tabbed sub-views (Current, Completed and
 * Future) plus a PrizeCollect mode. Initialize must run before SetUpView, because every colour and
 * sprite comes from the stored visual bundle; it styles the close button, the popup frame and the
 * appearance particles. SetUpView then chooses the visible sub-view and sets each toggle's
 * interactability and label colour from the campaign service's state. Tab presses, Open and Close
 * never switch views themselves; they only dispatch signals carrying a view type.
 */
using BoardKings.Scriptables;
using BoardKings.Tournament;
using BoardKings.Tournament.Communication.Signals;
using BoardKings.Tournament.Data;
using BoardKings.Utils;
using BoardKings.Utils.GUI;
using BoardKings.GUI.Trial.Tournament.Configuration;

using UnityEngine;
using UnityEngine.UI;
using strange.extensions.signal.impl;

namespace BoardKings.GUI.Tournament
{
    public class TournamentCampaignUIView : strange.extensions.mediation.impl.View, IUIPanel
    {
        [SerializeField] private GameObject _toggleContainer;
        [SerializeField] private Button _closeButton;
        [SerializeField] private Animator _animator;

        [SerializeField] private GameObject _currentTournamentView;
        [SerializeField] private Button _currentButton;
        [SerializeField] private Image _currentButtonBackground;
        [SerializeField] private Text _currentButtonLabel;

        [SerializeField] private GameObject _completedTournamentView;
        [SerializeField] private Button _completedButton;
        [SerializeField] private Image _completedButtonBackground;
        [SerializeField] private Text _completedButtonLabel;

        [SerializeField] private GameObject _futureTournamentView;
        [SerializeField] private Button _futureButton;
        [SerializeField] private Image _futureButtonBackground;
        [SerializeField] private Text _futureButtonLabel;

        [SerializeField] private Image _closeButtonBaseImage;
        [SerializeField] private Image _closeButtonShineImage;
        [SerializeField] private Image _closeButtonXIconImage;
        [SerializeField] private Image _popupBackgroundImage;
        [SerializeField] private Image _headerImage;
        [SerializeField] private Image _titleImage;

        [SerializeField] private Image _appearenceMaskImage;
        [SerializeField] private Image _topDivImage;
        [SerializeField] private Transform _appearenceParticleParent;

        /// <summary>
        /// Trigger names are hashed once, so each SetTrigger call uses the int id instead of a
        /// string.
        /// </summary>
        private static readonly int AnimatorOpenTrigger = Animator.StringToHash("Open");
        private static readonly int AnimatorSingleTrigger = Animator.StringToHash("Single");

        /// <summary>
        /// Remembered by SetUpView so that the close button can report which view is being closed.
        /// </summary>
        private TournamentCampaignViewType _currentViewType;
        /// <summary>
        /// Set by Initialize and read by every styling method, so it must be assigned before
        /// SetUpView or any of those helpers run.
        /// </summary>
        private ScriptableTournamentBundle _visualConfiguration;

        /// <summary>
        /// Dispatched by the three tab button handlers with the tapped tab; this view does not
        /// change tabs on its own.
        /// </summary>
        public readonly Signal<TournamentCampaignViewType> ToggleButtonPressedSignal = new Signal<TournamentCampaignViewType>();
        /// <summary>
        /// Dispatched by Open only when a non-null context names the requested tab.
        /// </summary>
        public readonly Signal<TournamentCampaignViewType> OpenRequestedSignal = new Signal<TournamentCampaignViewType>();
        /// <summary>
        /// Dispatched by Close, including from the close button, with the tab recorded at the last
        /// SetUpView.
        /// </summary>
        public readonly Signal<TournamentCampaignViewType> CloseRequestedSignal = new Signal<TournamentCampaignViewType>(); 

        public void Initialize(ScriptableTournamentBundle tournamentVisualConfiguration)
        {
            _visualConfiguration = tournamentVisualConfiguration;

            SetCloseButtonColors();
            SetUpPopup();
        }

        public void SetUpView(TournamentCampaignViewType viewType, IBasicTournamentCampaignService basicTournamentCampaignService)
        {
            // Re-enables the close button, which OnCloseButtonPressed disables to block repeated
            // taps until the view is set up again.
            _closeButton.interactable = true;

            _currentViewType = viewType;
            // All three backgrounds get the selected colour, but SetToggleButtonState shows only
            // the active tab's background object, so the colour appears on that tab alone.
            _completedButtonBackground.color = _visualConfiguration.ToggleConfigutation.SelectedBackgroundColor;
            _currentButtonBackground.color = _visualConfiguration.ToggleConfigutation.SelectedBackgroundColor;
            _futureButtonBackground.color = _visualConfiguration.ToggleConfigutation.SelectedBackgroundColor;

            // With zero or one tournament, the Single animator trigger is set. For example, a
            // TournamentCount of 1 fires it and a count of 2 does not.
            if (basicTournamentCampaignService.TournamentCount <= 1)
            {
                _animator.SetTrigger(AnimatorSingleTrigger);          
            }
             
            SetToggleButtonState(viewType, basicTournamentCampaignService);
        }

        public void OnCurrentButtonPressed()
        {
            ToggleButtonPressedSignal.Dispatch(TournamentCampaignViewType.Current);
        }

        public void OnCompletedButtonPressed()
        {
            ToggleButtonPressedSignal.Dispatch(TournamentCampaignViewType.Completed);
        }

        public void OnFutureButtonPressed()
        {
            ToggleButtonPressedSignal.Dispatch(TournamentCampaignViewType.Future);
        }

        public void OnCloseButtonPressed()
        {
            // Disabling the button first stops a second tap from dispatching another close
            // request.
            _closeButton.interactable = false;
            Close(_currentViewType);
        }

        private void SetCloseButtonColors()
        {
            _closeButtonBaseImage.color = _visualConfiguration.CloseButtonConfiguration.BaseColor;
            _closeButtonShineImage.color = _visualConfiguration.CloseButtonConfiguration.ShineColor;
            _closeButtonXIconImage.color = _visualConfiguration.CloseButtonConfiguration.XColor;
        }

        private void SetUpPopup()
        {
            _popupBackgroundImage.color = _visualConfiguration.UIBackgroundColor;
            _headerImage.sprite = _visualConfiguration.HeaderSprite;
            _titleImage.sprite = _visualConfiguration.TitleSprite;
            _topDivImage.color = _visualConfiguration.DivColor;

            var appearenceAnimationConfiguration = _visualConfiguration.AppearenceAnimationConfiguration;
            _appearenceMaskImage.sprite = appearenceAnimationConfiguration.AppearenceMaskSprite;

            // Each Initialize call instantiates a new particle object under the parent. The
            // as-cast yields null when the prefab is not a GameObject, and in that case the
            // placement below is skipped.
            GameObject particleGameObject = Instantiate(appearenceAnimationConfiguration.AppearenceParticlesPrefab, _appearenceParticleParent) as GameObject;
            if(particleGameObject == null)
            {
                return;
            }

            particleGameObject.transform.localPosition = appearenceAnimationConfiguration.AppearenceParticlePosition;
            particleGameObject.transform.localEulerAngles = appearenceAnimationConfiguration.AppearenceParticleRotation;
            particleGameObject.transform.localScale = Vector3.one;
        }

        private void SetToggleButtonState(TournamentCampaignViewType viewType, IBasicTournamentCampaignService basicTournamentCampaignService)
        {
            // PrizeCollect is treated like Completed here, so the Completed sub-view and
            // background are shown for it.
            bool isCompleted = (viewType == TournamentCampaignViewType.Completed
                                || viewType == TournamentCampaignViewType.PrizeCollect);

            _completedButton.interactable = !isCompleted;
            _completedButtonBackground.gameObject.SafeSetActive(isCompleted);
            _completedTournamentView.SafeSetActive(isCompleted);
            // This runs after the interactable assignment because it can override that value to
            // false when no completed tournament exists.
            SetCompletedViewButton(viewType, basicTournamentCampaignService);

            // PrizeCollect also locks Current and Future, so it leaves all three tabs
            // non-interactable. Current, by contrast, leaves Completed and Future tappable unless
            // their helpers find nothing to show.
            _currentButton.interactable = (viewType != TournamentCampaignViewType.Current 
                                            && viewType != TournamentCampaignViewType.PrizeCollect);
            _currentButtonBackground.gameObject.SafeSetActive(viewType == TournamentCampaignViewType.Current);
            _currentTournamentView.SafeSetActive(viewType == TournamentCampaignViewType.Current);
            SetCurrentViewButton(viewType);

            _futureButton.interactable = (viewType != TournamentCampaignViewType.Future 
                                            && viewType != TournamentCampaignViewType.PrizeCollect);
            _futureButtonBackground.gameObject.SafeSetActive(viewType == TournamentCampaignViewType.Future);
            _futureTournamentView.SafeSetActive(viewType == TournamentCampaignViewType.Future);
            SetFutureViewButton(viewType, basicTournamentCampaignService);

            // Applied last so that it overwrites the label colours the three helpers just set. For
            // PrizeCollect, each helper falls through to regular or disabled colours; then
            // Completed is marked selected and the other two disabled.
            if (viewType == TournamentCampaignViewType.PrizeCollect)
            {
                SetPrizeCollectButtonColors();
            }
        }

        private void SetCompletedViewButton(TournamentCampaignViewType viewType, IBasicTournamentCampaignService basicTournamentCampaignService)
        {
            if (viewType == TournamentCampaignViewType.Completed)
            {
                _completedButtonLabel.color = _visualConfiguration.ToggleConfigutation.SelectedTextColor;
                return;
            } 
            
            // With no completed tournament, the label is greyed and the button locked, whatever
            // SetToggleButtonState assigned before.
            if (basicTournamentCampaignService.CompletedTournamentService == null)
            {
                _completedButtonLabel.color = _visualConfiguration.ToggleConfigutation.DisabledTextColor;
                _completedButton.interactable = false;
                return;
            } 

            _completedButtonLabel.color = _visualConfiguration.ToggleConfigutation.RegularTextColor;
        }

        private void SetCurrentViewButton(TournamentCampaignViewType viewType)
        {
            if (viewType == TournamentCampaignViewType.Current)
            {
                _currentButtonLabel.color = _visualConfiguration.ToggleConfigutation.SelectedTextColor;
                return;
            }
            _currentButtonLabel.color = _visualConfiguration.ToggleConfigutation.RegularTextColor;
        }


        private void SetFutureViewButton(TournamentCampaignViewType viewType, IBasicTournamentCampaignService basicTournamentCampaignService)
        {
            if(viewType == TournamentCampaignViewType.Future)
            {
                _futureButtonLabel.color = _visualConfiguration.ToggleConfigutation.SelectedTextColor;
                return;
            }
            // The same rule as for Completed: with no future tournament state, the Future tab is
            // greyed and locked.
            if (basicTournamentCampaignService.FutureTournamentState == null)
            {
                _futureButtonLabel.color = _visualConfiguration.ToggleConfigutation.DisabledTextColor;
                _futureButton.interactable = false;
                return;
            }
            _futureButtonLabel.color = _visualConfiguration.ToggleConfigutation.RegularTextColor;
        }

        private void SetPrizeCollectButtonColors()
        {
            _completedButtonLabel.color = _visualConfiguration.ToggleConfigutation.SelectedTextColor;
            _currentButtonLabel.color = _visualConfiguration.ToggleConfigutation.DisabledTextColor;
            _futureButtonLabel.color = _visualConfiguration.ToggleConfigutation.DisabledTextColor;
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            // Every enable replays the Open animation, not only the first one.
            _animator.SetTrigger(AnimatorOpenTrigger);
        }

        /// <summary>
        /// The object-context overload does nothing; styling comes from the bundle overload
        /// instead.
        /// </summary>
        public void Initialize(object context)
        {
        }

        public void Open(object context)
        {
            // A null context only activates the object, with no tab request. Any other context
            // must be a TournamentCampaignViewType, or the cast throws.
            if(context == null)
            {
                gameObject.SafeSetActive(true);
                return;
            }

            OpenRequestedSignal.Dispatch((TournamentCampaignViewType) context);
        }

        public void Close(object context)
        {
            // The context must be a TournamentCampaignViewType for the cast to succeed.
            CloseRequestedSignal.Dispatch((TournamentCampaignViewType) context);
        }
    }
}
