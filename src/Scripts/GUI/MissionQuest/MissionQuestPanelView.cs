/*
 * A Unity UI view for the mission quest panel. It sends button, drag and pointer input outward as
 * Strange signals and takes in data through its setup methods. Initialize applies the bundle
 * visuals first, then the wheel, then dispatches the initialization signal, then sets up the
 * transition view. The bundle stored by InitializeBundle must be set before GetTrailTitleSprite or
 * ShowPrize run. The _isMassiveTrail flag decides whether the timer and title go to the standard
 * layout or to the massive trail sub-view. Tutorial and trail-transition methods hide and restore
 * buttons, set flags on the engage button and report completion through OnTutorialFinishedSignal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using strange.extensions.injector.api;
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.UI;
using Utils.GUI;
using DG.Tweening;
using BoardKings.GUI.MissionQuest.Tutorial;
using BoardKings.Platformer;
using BoardKings.Utils.GUI;
using RSG;
using BoardKings.Audio.SFX;
using MideRel.Extensions;
using BoardKings.MissonQuest;
using BoardKings.Utils;
using BoardKings.Economy;
using UnityEngine.EventSystems;

namespace BoardKings.GUI.MissionQuest
{
    public class MissionQuestPanelView : View, IUIPanel, IScreenUIAdjustable
    {
    	[HeaderAttribute("UI References")]
        [SerializeField] private Image _playerAvatar;
        [SerializeField] private Image _questTitleImage;
        [SerializeField] private Text _timerLabel;
        [SerializeField] private Text _timer;
        /// <summary>
        /// InitializeBundle tints these in index order from the bundle's RewardPanelBGColors;
        /// entries beyond the shorter of the two arrays are left untouched.
        /// </summary>
        [SerializeField] private Image[] _rewardPanelBGColors;
        [SerializeField] private Image _rewardPanelTitle;
        [SerializeField] private Image _wheelBackground;
        [SerializeField] private RectTransform _popupRectTransform;
        [SerializeField] private RawImage _platformerImage;
        [SerializeField] private GameObject _infoButtonContainer;
        [SerializeField] private GameObject _closeButtonContainer;
        /// <summary>
        /// EnableButtons toggles these buttons together with _panelButtonsTint below.
        /// </summary>
        [SerializeField] private Button[] _panelButton;    
        /// <summary>
        /// These tint overlays get alpha 0 while the buttons are enabled and
        /// PANEL_BUTTON_DISABLE_ALPHA while they are disabled, which dims the disabled buttons.
        /// </summary>
        [SerializeField] private Image[] _panelButtonsTint;
        [SerializeField] private MissionQuestPrizeController _prizePrefab;
        [SerializeField] private MissionQuestWheelView _wheelView;
        [SerializeField] private MissionQuestTransitionView _transitionView;
        [SerializeField] private MassiveTrailPrizeView _massiveProgressView;
        [SerializeField] private Button _progressionButton;

        [SerializeField] private RectTransform _progressBarTransform;

        [HeaderAttribute("Controllers")]
        [SerializeField] private MissionQuestIndicatorController _indicatorController;
        [SerializeField] private MissionQuestProgressBarController _progressBarController;
        [SerializeField] private MissionQuestMilestoneController _milestoneController;
        [SerializeField] private MissionQuestRewardPanelController _missionQuestRewardPanelController;
        [SerializeField] private MissionQuestTutorialController _missionQuestTutorialController;

        [HeaderAttribute("UI Values")]
        [SerializeField] private Sprite _massiveTrailIcon;
        /// <summary>
        /// SetIsMassiveTrail picks one of these two values as the progress bar's anchored Y
        /// position and keeps its X unchanged.
        /// </summary>
        [SerializeField] private float _defaultProgressBarYPosition;
        [SerializeField] private float _massiveTrailProgressBarYPosition;

        [SerializeField] private MissionQuestChestInfo _missionQuestChestInfo;
        [SerializeField] private RectTransform platformerWindow;
        
        private const string TIMER_ENDED_TEXT = "ENDED";
        private const float PANEL_BUTTON_DISABLE_ALPHA = 0.8f;

        private const string PROGRESSION_TEXT = "Swipe left and right to see\nwho you defeated and who's left";
        private const string INTRO_TEXT = "The trail of a lifetime begins now!\nGet going with some juice on us!";

        /// <summary>
        /// Holds the screen position from the last pointer down; OnPointerUp compares against it to
        /// tell a tap from a drag.
        /// </summary>
        private Vector2 pointerCoord;
        
        /// <summary>
        /// Milestones cached by SetupPanel and reused across calls; InitializeBundle destroys them
        /// and clears the cache so the next SetupPanel rebuilds them.
        /// </summary>
        private List<MissionQuestMilestone> _milestoneList;
        /// <summary>
        /// Created lazily by ShowPrize and reused while it still exists; RemovePrize destroys its
        /// GameObject.
        /// </summary>
        private MissionQuestPrizeController _prizeController;
        private PlatformerBundle _bundle;

        /// <summary>
        /// Set by StartMassiveTrailTutorial and cleared only when EndScreenModeTransition finishes
        /// a transition back from progression.
        /// </summary>
        private bool _isMassiveTutorialOn;
        /// <summary>
        /// Chooses which view receives timer text and which title sprite is shown;
        /// SetIsMassiveTrail is its only writer.
        /// </summary>
        private bool _isMassiveTrail; 
        
        public readonly Signal<object> OnOpenRequestedSignal       = new Signal<object>();
        public readonly Signal<object> OnInitializationRequestedSignal = new Signal<object>();
        public readonly Signal         OnCloseRequestedSignal      = new Signal();
        public readonly Signal         OnInfoButtonClickedSignal   = new Signal();
        public readonly Signal         OnTutorialFinishedSignal    = new Signal();

        public Signal<BaseEventData> OnStartScrollSignal = new Signal<BaseEventData>();
        public Signal<BaseEventData> OnUpdateScrollSignal = new Signal<BaseEventData>();     
        public Signal<BaseEventData> OnEndScrollSignal = new Signal<BaseEventData>();
        public Signal<BaseEventData> OnClickSignal = new Signal<BaseEventData>(); 

        #region Properties

        /// <summary>
        /// The setter pushes the avatar to both the standard layout and the massive trail view so
        /// they stay in sync.
        /// </summary>
        public Sprite ProfileImage
        {
            get { return _playerAvatar.sprite; }
            set
            {
                _playerAvatar.sprite = value;
                _massiveProgressView.SetPlayerAvatar(value);
            }
        }

        public Vector3 PanelCenter
        {
            get { return _popupRectTransform.position; }
        }

        public MissionQuestWheelView WheelView
        {
            get { return _wheelView; }
        }
        
        /// <summary>
        /// Raised through SafeInvoke in OnProgressionButtonClick.
        /// </summary>
        public event Action HandleProgressionButtonClick;

        #endregion


        #region Public Methods
        
        /// <summary>
        /// Initializes platformer specific visual data according to the bundle provided.
        /// </summary>
        public void InitializeBundle(PlatformerBundle bundle)
        {
            // Stored first because GetTrailTitleSprite, called just below, reads the title sprites
            // from _bundle.
            _bundle = bundle;

            PlatformerGeneralDefinitions generalDefinitions      = _bundle.GeneralDefinitions;
            PlatformerProgressBarDefinitions progressBarDef      = _bundle.ProgressBarDefinitions;
            PlatformerWheelDefinitions platformerWheelDefinition = _bundle.WheelDefinitions;
            PlatformerTutorialDefinitions tutorialDefinitions    = _bundle.TutorialDefinitions;

            // Uses the current _isMassiveTrail value, so reloading a bundle keeps the title of the
            // trail mode that is already active.
            _questTitleImage.sprite = GetTrailTitleSprite(_isMassiveTrail);
            _questTitleImage.SetNativeSize();
            
            _rewardPanelTitle.sprite = generalDefinitions.RewardPanelTitle;
            _timer.color             = generalDefinitions.TimerColor;
            _timerLabel.color        = generalDefinitions.TimerColor;

            
            // Bounded by both array lengths: with 3 bundle colors and 2 images, only the first 2
            // images are tinted.
            for (int i = 0; i < generalDefinitions.RewardPanelBGColors.Length && i < _rewardPanelBGColors.Length; i++)
            {
                _rewardPanelBGColors[i].color = generalDefinitions.RewardPanelBGColors[i];
            }

            _progressBarController.BarGradient = progressBarDef.BossBarGradient;
            _progressBarController.SetBarBaseColor(progressBarDef.BarBaseColor);
            // Puts the bar back into path mode, undoing any earlier SwitchToBossHealthBar.
            _progressBarController.ResetToPathProgressBar();

            _wheelBackground.color = platformerWheelDefinition.WheelBackgroundColor;

            _missionQuestTutorialController.Initialize(tutorialDefinitions);

            // With no cached milestones there is nothing to destroy, so the method ends here.
            if (_milestoneList.IsNullOrEmpty())
                return;

            foreach (MissionQuestMilestone milestone in _milestoneList)
            {
                // Destroy only takes effect at the end of the frame, so detaching first removes
                // the milestone from the hierarchy right away.
                milestone.transform.parent = null;
                Destroy(milestone.gameObject);
            }

            // Clearing the cache makes the next SetupPanel create milestones from the new data.
            _milestoneList = null;
        }
        
        /// <summary>
        /// Sets the panel parameters such as number of tiles and the tiles rewards.
        /// </summary>
        public List<MissionQuestMilestone> SetupPanel(List<MilestoneVisualData> milestonesModelList, int currentTile, int totalTiles,
            Color tilePopupColor, Sprite questRewardImage)
        {
            //Setting progress bar
            SetProgressBar((float)currentTile / (float)totalTiles, false, true);

            // The progress fraction set above is currentTile / totalTiles; for example, 3 of 12
            // tiles gives 0.25. Milestones are created only when the cache is empty, so later
            // calls return the existing list and ignore the new model data.
            if (_milestoneList.IsNullOrEmpty())
            {
                _milestoneList = _milestoneController.CreateUIMilestones(milestonesModelList, totalTiles, tilePopupColor, questRewardImage);
            }

            return _milestoneList;
        }

        /// <summary>
        /// Unlike SetupPanel, this does not cache anything; each call asks the massive view to
        /// create milestones again.
        /// </summary>
        public List<BasicMissionQuestMilestone> SetupMassiveProgressMilestones(List<MilestoneVisualData> milestonesModelList, int totalTiles)
        {
            return _massiveProgressView.CreateUIMilestones(milestonesModelList, totalTiles);
        }

        public void SetupChestInfoRewardStickerPackSprite(StickerPackBadgeVisualData stickerPackData) {
            _missionQuestChestInfo.SetStickerPackStyleSprite(stickerPackData);
        }
        
        /// <summary>
        /// Picks the standard or massive trail title depending on the current _isMassiveTrail
        /// value.
        /// </summary>
        public void SetDefaultChestInfoTitleImage() {
            SetChestInfoTitleImage(GetTrailTitleSprite(_isMassiveTrail));
        }
        
        public void SetChestInfoTitleImage(Sprite sprite)
        {
            _missionQuestChestInfo.SetTitleImage(sprite);
        }

        /// <summary>
        /// Sets the reward image of the Bonus panel.
        /// </summary>
        public void SetupRewardStickerPackSprite(StickerPackBadgeVisualData stickerPackData)
        {
            _missionQuestRewardPanelController.SetStickerPackStyle(stickerPackData);
        }

        public void SetupMassiveRewardStickerPackSprite(StickerPackBadgeVisualData stickerPackData)
        {
            _massiveProgressView.SetStickerPackStyleSprite(stickerPackData);
        }

        /// <summary>
        /// Sets the reward panel of the Bonus tab.
        /// </summary>
        public void SetupRewardPanel(RewardPanelVisualData resources, PlatformerGeneralDefinitions generalDefinitions) {
        	// Only the pluses color is taken from the general definitions; everything else comes
        	// from the visual data.
        	_missionQuestRewardPanelController.SetReward(resources, generalDefinitions.RewardPlusesColor);
        }

        public void SetupMassiveRewardPanel(RewardPanelVisualData resources)
        {
            _massiveProgressView.SetReward(resources);
        }

        public void SetupPlatformerTexture(RenderTexture renderTexture) {
            _platformerImage.texture = renderTexture;
        }

        public void EnablePlatformerUI(bool enable) {
            _missionQuestRewardPanelController.ShowHideUI(enable);
            _progressBarController.ShowHideBar(enable);
        }

        /// <summary>
        /// Passes the negation of immediate, so an immediate switch sends false to the controller.
        /// </summary>
        public void SwitchToBossHealthBar(bool immediate) {
            _progressBarController.ResetToBossProgressBar(!immediate);
        }

        /// <summary>
        /// The first controller argument is always false here; only the immediate flag varies.
        /// </summary>
        public void HideMilestones(bool immediate) {
            _milestoneController.HideMilestones(false, immediate);
        }

        public void UpdateTimerLabel(TimeSpan timeTillEnd, bool showDays = false) {
            // Any remaining time of zero or less shows TIMER_ENDED_TEXT instead of a formatted
            // countdown.
            var textToShow = timeTillEnd.TotalSeconds <= 0 ? TIMER_ENDED_TEXT : timeTillEnd.ToTimerDisplayFormat(showDays);
            // The text goes to only one destination, chosen by the current trail mode.
            if (_isMassiveTrail)
            {
                _massiveProgressView.UpdateTimerLabel(textToShow);
            }
            else
            {
                _timer.text = textToShow;
            }
        }

        public void SetProgressBar(float precent, bool reverse, bool immediate)
        {
            // SetupPanel passes currentTile / totalTiles here, so callers supply a fraction rather
            // than a tile count.
            _progressBarController.SetProgress(precent, reverse, immediate);
        }

        public void SetMassiveProgressBar(float precent)
        {
            _massiveProgressView.SetProgress(precent);
        }
        
        public void SetCurrentIndication(int currentTile)
        {
            _indicatorController.SetCurrentIndication(currentTile.ToString());
        }
        
        public void SetIndicator(string currentIndication, string totalIndication, string indicationLabel)
        {
            _indicatorController.SetIndication(currentIndication, totalIndication, indicationLabel);
        }

        /// <summary>
        /// A zero act count means there is nothing to show, and the panel is left exactly as it is.
        /// Otherwise the info, close and progression buttons are hidden and massive trail mode is
        /// switched off immediately. A one-shot listener restores them, using the given
        /// isMassiveTrail, once the tutorial ends.
        /// </summary>
        public void StartTutorial(bool firstShow, bool autoHide, int numberOfActs, bool isMassiveTrail)
        {
            //Skip this show if there is no tutorial, mostly happens after tutorial is already completed once.
            if (numberOfActs == 0)
                return;
            
            ShowHideInfoButton(false);
            ShowHideCloseButton(false);
            ShowHideProgressionButton(false, true);
            SetIsMassiveTrail(false, true);
            
            //By default the tutorial panel has a method to hide itself so removing it.
            _missionQuestTutorialController.TutorialEndedSignal.AddOnce(() => HideTutorialPanel(isMassiveTrail));
            
            // The third argument is the negation of firstShow.
            _missionQuestTutorialController.ShowHidePanel(true, firstShow, !firstShow);
            // The tutorial sequence receives the negation of autoHide.
            _missionQuestTutorialController.StartTutorialSequence(numberOfActs, !autoHide);
        }

        /// <summary>
        /// Switches the transition text and engage button into tutorial mode.
        /// EndScreenModeTransition reverts both when the player returns from progression.
        /// </summary>
        public void StartMassiveTrailTutorial()
        {
            _isMassiveTutorialOn = true;
            _transitionView.ProgressionText = INTRO_TEXT;
            _wheelView.EngageButton.ContinueAsTutorialState = true;
        }

        public void WarmUpTransitionToMassiveTrail()
        {
            _transitionView.WarmUpTransition();
        }

        public IPromise ShowHideEnergyBar(bool show, bool immediate)
        {
            return _wheelView.EngageButton.ShowHideEnergy(show, immediate);
        }

        public void ShowMassiveProgressionUI(bool isShow, bool immediate = false)
        {
            _massiveProgressView.ShowHideSubPanel(isShow, immediate);
        }
        
        /// <summary>
        /// The flag is set before RequestRelease so the release happens with the transition state
        /// already in place. ShowTransition receives the inverse of isToProgression.
        /// </summary>
        public IPromise StartScreenModeTransition(bool isToProgression)
        {
            // Don't allow player to release the engage button
            // to avoid Mission Quest button show while the panel is active.
            _wheelView.EngageButton.IsInTrailTransition = isToProgression;
            _wheelView.EngageButton.RequestRelease();

            return _transitionView.ShowTransition(!isToProgression);
        }

        public IPromise EndScreenModeTransition(bool isToProgression, bool immediate = false)
        {
            // This wrapping promise resolves only after the hide transition completes and the
            // flags below have been updated, so callers observe the final state.
            Promise promise = new Promise();
            _transitionView.HideTransition(isToProgression, immediate).Then(() =>
            {
                _wheelView.EngageButton.IsInTrailTransition = isToProgression;
                // The massive tutorial counts as finished only on the way back from progression;
                // the transition into progression leaves it running.
                if (_isMassiveTutorialOn && !isToProgression)
                {
                    _isMassiveTutorialOn = false;
                    _transitionView.ProgressionText = PROGRESSION_TEXT;
                    _wheelView.EngageButton.ContinueAsTutorialState = false;
                    OnTutorialFinishedSignal.Dispatch();
                }
                promise.Resolve();
            });

            return promise;
        }

        /// <summary>
        /// By default the tutorial panel has a method to hide itself, currently we want it to be hidden by the sequence, this is to prevent bugs that might occur.
        /// </summary>
        public void HideTutorialPanel(bool isMassiveTrail)
        {
            // Hides the tutorial panel and restores the buttons that StartTutorial hid, then
            // reapplies the trail mode chosen by the caller.
            _missionQuestTutorialController.ShowHidePanel(false, false, true);
            ShowHideInfoButton(true);
            ShowHideCloseButton(true);
            SetIsMassiveTrail(isMassiveTrail);
            
            // This signal is also dispatched by EndScreenModeTransition when the massive trail
            // tutorial ends.
            OnTutorialFinishedSignal.Dispatch();
        }

        public void OnStartDrag(BaseEventData eventData)
        {
            OnStartScrollSignal.Dispatch(eventData);
            // The chest info popup is hidden both when a drag starts and when it ends, so it does
            // not stay at a stale position.
            HideChestInfo();
        }

        public void OnDrag(BaseEventData eventData)
        {
            OnUpdateScrollSignal.Dispatch(eventData);
        }

        public void OnEndDrag(BaseEventData eventData)
        {
            OnEndScrollSignal.Dispatch(eventData);
            HideChestInfo();
        }

        public void OnPointerDown(BaseEventData eventData)
        {
            // Events that are not PointerEventData are ignored, and pointerCoord keeps its
            // previous value.
            PointerEventData pointerEventData = eventData as PointerEventData;

            if (pointerEventData != null)
            {
                pointerCoord = pointerEventData.position;
            }
        }

        public void OnPointerUp(BaseEventData eventData)
        {
            PointerEventData pointerEventData = eventData as PointerEventData;

            if (pointerEventData != null)
            {
                Vector2 upCoord = pointerEventData.position;

                // A release counts as a click only if the pointer moved less than 5% of the screen
                // height; on a 1920 px tall screen that is under 96 px.
                if ((upCoord - pointerCoord).magnitude < Screen.height * 0.05f)
                {
                    OnClickSignal.Dispatch(eventData);
                }
            }
        }

        private void ShowHideInfoButton(bool showHide)
        {
            _infoButtonContainer.SafeSetActive(showHide);
        }

        private void ShowHideCloseButton(bool showHide)
        {
            _closeButtonContainer.SafeSetActive(showHide);
        }

        /// <summary>
        /// Button interactivity and tint alpha are set in the same call so that a disabled button
        /// always looks dimmed.
        /// </summary>
        public void EnableButtons(bool enable)
        {
            foreach (Button button in _panelButton)
            {
                button.interactable = enable;
            }
            foreach (Image buttonImage in _panelButtonsTint)
            {
                buttonImage.SetAlpha(enable ? 0 : PANEL_BUTTON_DISABLE_ALPHA);
            }
        }

        public void OnInfoButtonPressed()
        {
            OnInfoButtonClickedSignal.Dispatch();
        }

        public void OnCloseButtonPressed()
        {
            OnCloseRequestedSignal.Dispatch();
        }

        #endregion

        #region IView

        /// <summary>
        /// The context is cast to PlatformerContext, so any other type throws InvalidCastException.
        /// The bundle is applied before the wheel, and both happen before the initialization signal
        /// is dispatched.
        /// </summary>
        public void Initialize(object context)
        {
            // Setup common platformer bundle properties.
            InitializeBundle(((PlatformerContext)context).CurrentActiveMissionBundle);

            // Setup progress wheel bundle properties.
            _wheelView.Initialize(((PlatformerContext)context).CurrentActiveMissionBundle);
            
            // Indicate that the mission quest panel has been initialized
            OnInitializationRequestedSignal.Dispatch(context);
            // The transition view is set up only after the signal, and the massive progression
            // sub-panel starts hidden without animation.
            _transitionView.Initialize();
            _transitionView.ProgressionText = PROGRESSION_TEXT;
            ShowMassiveProgressionUI(false, true);
        }

        public void Open(object context)
        {
            // Clears any leftover trail-transition flag before the mediator is told that the panel
            // opened.
            _wheelView.EngageButton.IsInTrailTransition = false;
            
            // Tell the mediator that the panel is opened
            OnOpenRequestedSignal.Dispatch(context);

            // Now open wheel but after panel view is really open
            _wheelView.Open(context);
        }

        public void Close(object context)
        {
            // Tell the mediator to close the panel
            OnCloseRequestedSignal.Dispatch();
        }

        public void AdjustUIToScreenSize(ICanvasScreenManager canvasScreenManager)
        {
            // Scales the popup uniformly by the inverse of the golden aspect ratio; a ratio of
            // 1.25 gives a scale of 0.8.
            var scale = 1f / canvasScreenManager.GoldenAspectRatio;
            _popupRectTransform.localScale = new Vector3(scale, scale, scale);
        }
  
        public IPromise ShowPrize(BKResource prize, MissionQuestPrizeType type, GameObject landmark, ISFXManager sfxManager)
        {
            // Returns an already resolved promise, without creating a controller, when there is no
            // prize type or the prize amount is zero.
            if (type == MissionQuestPrizeType.None || prize.IsZero)
                return Promise.Resolved();

            // Takes the highest sorting order among the child canvases and passes it on to the
            // prize animation.
            int parentCanvasOrder = GetComponentsInChildren<Canvas>().Max(canvas => canvas.sortingOrder);

            // The controller is created on first use and initialized with the bundle's reward
            // proxy, so InitializeBundle must have run before this.
            if (_prizeController == null)
            {
                _prizeController = Instantiate(_prizePrefab, transform).GetComponent<MissionQuestPrizeController>();
                _prizeController.Initialize(sfxManager, landmark, _bundle.RewardProxy);
            }
            // When the controller reports that it is hidden, RemovePrize destroys its GameObject.
            _prizeController.OnHidden += RemovePrize;
            
            // The landmark argument is reduced to a presence flag here. The sticker icon getter is
            // passed only for Big prizes and is null for every other type.
            return _prizeController.ResetAnimationWithPrize(prize, type, landmark != null, 
                type == MissionQuestPrizeType.Big ? _missionQuestRewardPanelController.GetStickerIcon : null, parentCanvasOrder);
        }
        
        public void SetIsMassiveTrail(bool isMassiveTrail, bool immediateSet = false)
        {
            // Besides storing the flag, this toggles the massive view and the progression button,
            // moves the progress bar and swaps the title sprite.
            _isMassiveTrail = isMassiveTrail;

            _massiveProgressView.gameObject.SafeSetActive(isMassiveTrail);
            ShowHideProgressionButton(isMassiveTrail, immediateSet);
            _progressBarTransform.anchoredPosition = new Vector2(_progressBarTransform.anchoredPosition.x, isMassiveTrail ? _massiveTrailProgressBarYPosition : _defaultProgressBarYPosition);
            
            _questTitleImage.sprite = GetTrailTitleSprite(isMassiveTrail);
            _questTitleImage.SetNativeSize();
        }

        public IPromise ShowHideProgressionButton(bool isShow, bool immediate = false)
        {
            Promise promise = new Promise();

            // Scales the button to 1 or 0, taking 0.33 s with an OutBack ease, or 0 s when
            // immediate; the promise resolves when the tween completes.
            float targetScale = isShow ? 1 : 0;
            float scaleDuration = immediate ? 0 : 0.33f;
            _progressionButton.transform.DOScale(targetScale, scaleDuration)
                .SetEase(Ease.OutBack)
                .OnComplete(promise.Resolve);

            return promise;
        }

        #endregion

        #region Private Methods

        public void OnProgressionButtonClick()
        {
            HandleProgressionButtonClick.SafeInvoke();
        }

        private void RemovePrize()
        {
            if (_prizeController == null)
                return;
            
            // The field is not cleared, but Unity's overloaded null comparison treats a destroyed
            // object as null, so the next ShowPrize creates a fresh controller.
            Destroy(_prizeController.gameObject);
        }
        
        private Sprite GetTrailTitleSprite(bool isMassiveTrail)
        {
            var iconSprite = _bundle.GeneralDefinitions.HeadTitle;
            if (isMassiveTrail)
            {
                // In massive trail mode, the bundle's MassiveTrailTitle is used when set;
                // otherwise the serialized _massiveTrailIcon is used.
                iconSprite = _bundle.GeneralDefinitions.MassiveTrailTitle == null ? _massiveTrailIcon : _bundle.GeneralDefinitions.MassiveTrailTitle;
            }

            return iconSprite;
        }


        public void ShowChestInfo(Vector3 position, RewardPanelVisualData rewardPanelVisualData)
        {
            // Returns without doing anything when there is no chest info or its transform is not a
            // RectTransform.
            if (_missionQuestChestInfo == null)
            {
                return;
            }
            
            var chestRectTransform = _missionQuestChestInfo.transform as RectTransform;
            if (chestRectTransform == null)
            {
                return;
            }
            
            // The position is an offset from the platformer window and its z is dropped; a window
            // at (100, 50) with a position of (20, -10) places the chest info at (120, 40).
            chestRectTransform.anchoredPosition = platformerWindow.anchoredPosition + new Vector2(position.x, position.y);
            _missionQuestChestInfo.gameObject.SetActive(true);
            // The popup is activated before Switch so that it is visible before it receives the
            // new reward data.
            _missionQuestChestInfo.Switch(rewardPanelVisualData);
        }

        public void HideChestInfo()
        {
            if (_missionQuestChestInfo == null)
            {
                return;
            }
            
            // Calls Hide with an argument of 0; it is also called from the drag handlers.
            _missionQuestChestInfo.Hide(0);
        }

        #endregion
    }
}
