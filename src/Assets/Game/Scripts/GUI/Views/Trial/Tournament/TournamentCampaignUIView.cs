/*
 * Panel view for the tournament campaign, with three tabs (completed, current and future) plus a
 * prize-collect mode that reuses the completed tab. Open and Close only relay their context
 * through OpenRequestedSignal and CloseRequestedSignal, and the tab buttons dispatch
 * ToggleButtonPressedSignal, so the mediator decides what happens and then calls SetUpView back.
 * SetUpView records the shown type and drives SetToggleButtonState. That method activates one
 * content view and sets each button's interactability and label color from the visual
 * configuration and from whether completed or future tournaments exist. SetUpPopup applies the
 * header, divider and appearance-animation assets, and AdjustUIToScreenSize fits the panel to the
 * screen's top padding.
 */
using BoardKings.GUI.Trial.Tournament.Configuration;
using BoardKings.Tournament;
using BoardKings.Utils;
using UnityEngine;
using UnityEngine.UI;
using Utils.GUI;

namespace BoardKings.GUI.Trial.Tournament
{
    public class TournamentCampaignUIView : BaseTrialUIView, IScreenUIAdjustable
    {
        /// <summary>
        /// Carries the requested TournamentCampaignViewType boxed as object; the mediator unboxes
        /// it.
        /// </summary>
        public readonly strange.extensions.signal.impl.Signal<object> ToggleButtonPressedSignal
            = new strange.extensions.signal.impl.Signal<object>();

        [SerializeField]
        private Animator _animator;

        [SerializeField]
        private Image _headerImage;

        [SerializeField]
        private Image _topDivImage;

        [SerializeField]
        private RectTransform _backgroundRectTransform;

        [Header("Current State")]
        [SerializeField]
        private GameObject _currentTournamentView;

        [SerializeField]
        private Button _currentButton;

        [SerializeField]
        private Image _currentButtonBackground;

        [SerializeField]
        private Text _currentButtonLabel;

        [Header("Completed State")]
        [SerializeField]
        private GameObject _completedTournamentView;

        [SerializeField]
        private Button _completedButton;

        [SerializeField]
        private Image _completedButtonBackground;

        [SerializeField]
        private Text _completedButtonLabel;

        [Header("Future State")]
        [SerializeField]
        private GameObject _futureTournamentView;

        [SerializeField]
        private Button _futureButton;

        [SerializeField]
        private Image _futureButtonBackground;

        [SerializeField]
        private Text _futureButtonLabel;

        [Header("Appearance")]
        [SerializeField]
        protected Image _appearenceMaskImage;

        [SerializeField]
        protected Transform _appearenceParticleParent;

        /// <summary>
        /// Hashed once, so the trigger calls avoid string lookups.
        /// </summary>
        private static readonly int AnimatorOpenTrigger = Animator.StringToHash("Open");
        private static readonly int AnimatorSingleTrigger = Animator.StringToHash("Single");

        /// <summary>
        /// The type last passed to SetUpView. The close button forwards it, so the mediator can
        /// tell a prize-collect close from a normal one.
        /// </summary>
        private TournamentCampaignViewType _currentViewType;

        public void SetUpView(TournamentCampaignViewType viewType,
                              IBasicTournamentCampaignService basicTournamentCampaignService)
        {
            // Re-enables the close button that OnCloseButtonPressed disables, so the panel can be
            // closed again after it is set up anew.
            _closeButton.interactable = true;

            _currentViewType = viewType;

            // All three backgrounds get the selected color, but SetToggleButtonState activates
            // only the shown tab's background object, so only that one is visible.
            _completedButtonBackground.color = _visualConfiguration.ToggleConfigutation.SelectedBackgroundColor;
            _currentButtonBackground.color = _visualConfiguration.ToggleConfigutation.SelectedBackgroundColor;
            _futureButtonBackground.color = _visualConfiguration.ToggleConfigutation.SelectedBackgroundColor;

            // A tournament count of zero or one fires the Single trigger.
            if (basicTournamentCampaignService.TournamentCount <= 1)
            {
                _animator.SetTrigger(AnimatorSingleTrigger);
            }

            SetToggleButtonState(viewType, basicTournamentCampaignService);
        }

        protected override void SetUpPopup()
        {
            base.SetUpPopup();

            _headerImage.sprite = _visualConfiguration.HeaderSprite;
            _topDivImage.color = _visualConfiguration.DivColor;

            TournamentUIAppearenceAnimationConfiguration appearenceConfiguration = _visualConfiguration.AppearenceAnimationConfiguration;

            _appearenceMaskImage.sprite = appearenceConfiguration.AppearenceMaskSprite;

            // The particles are parented under _appearenceParticleParent, then placed with the
            // configured local position and rotation at unit scale.
            var appearenceParticlesPrefab = Instantiate(appearenceConfiguration.AppearenceParticlesPrefab, _appearenceParticleParent);

            if (appearenceParticlesPrefab == null)
            {
                return;
            }

            appearenceParticlesPrefab.transform.localPosition = appearenceConfiguration.AppearenceParticlePosition;
            appearenceParticlesPrefab.transform.localEulerAngles = appearenceConfiguration.AppearenceParticleRotation;
            appearenceParticlesPrefab.transform.localScale = Vector3.one;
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

        public override void OnCloseButtonPressed()
        {
            // Disabling the button blocks repeat presses while the close request is handled;
            // SetUpView turns it back on.
            _closeButton.interactable = false;
            Close(_currentViewType);
        }

        private void SetToggleButtonState(TournamentCampaignViewType viewType,
                                          IBasicTournamentCampaignService basicTournamentCampaignService)
        {
            // PrizeCollect counts as showing the completed tab. For PrizeCollect the completed
            // view is visible and all three buttons end non-interactable: completed because it is
            // shown, current and future because they exclude PrizeCollect explicitly.
            var completedViewShown = viewType == TournamentCampaignViewType.Completed ||
                                     viewType == TournamentCampaignViewType.PrizeCollect;
            _completedButton.interactable = !completedViewShown;
            _completedButtonBackground.gameObject.SafeSetActive(completedViewShown);
            _completedTournamentView.SafeSetActive(completedViewShown);
            // Called after the interactable assignment because it may turn the button off again
            // when there is no completed tournament.
            SetCompletedViewButton(viewType, basicTournamentCampaignService);

            _currentButton.interactable = viewType != TournamentCampaignViewType.Current
                                          && viewType != TournamentCampaignViewType.PrizeCollect;
            var currentViewShown = viewType == TournamentCampaignViewType.Current;
            _currentButtonBackground.gameObject.SafeSetActive(currentViewShown);
            _currentTournamentView.SafeSetActive(currentViewShown);
            SetCurrentViewButton(viewType);

            _futureButton.interactable = viewType != TournamentCampaignViewType.Future
                                         && viewType != TournamentCampaignViewType.PrizeCollect;
            var futureViewShown = viewType == TournamentCampaignViewType.Future;
            _futureButtonBackground.gameObject.SafeSetActive(futureViewShown);
            _futureTournamentView.SafeSetActive(futureViewShown);
            SetFutureViewButton(viewType, basicTournamentCampaignService);

            // Runs last to override the label colors the three helpers just set: completed becomes
            // selected, current and future disabled.
            if (viewType == TournamentCampaignViewType.PrizeCollect)
            {
                SetPrizeCollectButtonColors();
            }
        }

        private void SetCompletedViewButton(TournamentCampaignViewType viewType,
                                            IBasicTournamentCampaignService basicTournamentCampaignService)
        {
            // The label color is chosen in order: selected, then missing tournament, then regular.
            // With no completed tournament the button is also forced non-interactable, overriding
            // the earlier assignment.
            if (viewType == TournamentCampaignViewType.Completed)
            {
                _completedButtonLabel.color = _visualConfiguration.ToggleConfigutation.SelectedTextColor;
            }
            else if (basicTournamentCampaignService.CompletedTournamentService == null)
            {
                _completedButtonLabel.color = _visualConfiguration.ToggleConfigutation.DisabledTextColor;
                _completedButton.interactable = false;
            }
            else
            {
                _completedButtonLabel.color = _visualConfiguration.ToggleConfigutation.RegularTextColor;
            }
        }

        private void SetCurrentViewButton(TournamentCampaignViewType viewType)
        {
            // The current tab is never disabled by data here, only styled as selected or regular.
            if (viewType == TournamentCampaignViewType.Current)
            {
                _currentButtonLabel.color = _visualConfiguration.ToggleConfigutation.SelectedTextColor;
            }
            else
            {
                _currentButtonLabel.color = _visualConfiguration.ToggleConfigutation.RegularTextColor;
            }
        }

        private void SetFutureViewButton(TournamentCampaignViewType viewType,
                                         IBasicTournamentCampaignService basicTournamentCampaignService)
        {
            // Same order as the completed button, keyed on FutureTournamentState.
            if (viewType == TournamentCampaignViewType.Future)
            {
                _futureButtonLabel.color = _visualConfiguration.ToggleConfigutation.SelectedTextColor;
            }
            else if (basicTournamentCampaignService.FutureTournamentState == null)
            {
                _futureButtonLabel.color = _visualConfiguration.ToggleConfigutation.DisabledTextColor;
                _futureButton.interactable = false;
            }
            else
            {
                _futureButtonLabel.color = _visualConfiguration.ToggleConfigutation.RegularTextColor;
            }
        }

        private void SetPrizeCollectButtonColors()
        {
            _completedButtonLabel.color = _visualConfiguration.ToggleConfigutation.SelectedTextColor;
            _currentButtonLabel.color = _visualConfiguration.ToggleConfigutation.DisabledTextColor;
            _futureButtonLabel.color = _visualConfiguration.ToggleConfigutation.DisabledTextColor;
        }

        /// <summary>
        /// Every activation fires the Open trigger. Open with a null context, which only activates
        /// the object, therefore still plays it if the object was inactive.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();
            _animator.SetTrigger(AnimatorOpenTrigger);
        }

        public override void Open(object context)
        {
            // A null context only shows the panel and bypasses the mediator, so no tab is set up
            // or counted.
            if (context == null)
            {
                gameObject.SafeSetActive(true);
                return;
            }

            OpenRequestedSignal.Dispatch(context);
        }

        /// <summary>
        /// The mediator decides how to close, based on whether the context is PrizeCollect.
        /// </summary>
        public override void Close(object context)
        {
            CloseRequestedSignal.Dispatch(context);
        }

        public void AdjustUIToScreenSize(ICanvasScreenManager canvasScreenManager)
        {
            // The root must be a RectTransform, since the as-cast gives null otherwise.
            var rectForm = transform as RectTransform;
            // With TopPadding 40, the panel's top edge moves 40 units above its anchors, while the
            // background, offset by -40, stops 40 below the panel's top.
            rectForm.offsetMax = new Vector2(rectForm.offsetMax.x, canvasScreenManager.TopPadding);
            _backgroundRectTransform.offsetMax = new Vector2(_backgroundRectTransform.offsetMax.x, -canvasScreenManager.TopPadding);

            // The mask scales by the inverse of GoldenAspectRatio; a ratio of 1.25 gives a uniform
            // scale of 0.8.
            var scaleFactor = 1f / canvasScreenManager.GoldenAspectRatio;
            _appearenceMaskImage.transform.localScale = new Vector3(scaleFactor, scaleFactor, scaleFactor);
        }
    }
}
