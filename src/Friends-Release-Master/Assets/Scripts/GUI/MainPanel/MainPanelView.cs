/*
 * Keeps the main panel's counters, roll timer and buttons in step with the data a mediator pushes
 * in, and turns button presses into signals. SyncPlayerData takes new keys, premium and score and
 * starts one counting coroutine per resource. Each UpdatableResource holds the latest target in
 * Value, the shown number in IntermediateValue and the number of counts in progress, so
 * overlapping updates share one displayed number. PopulationResourceUpdated hands out a promise
 * that settles once score counting stops. A coroutine started on enable redraws the roll timer
 * every second from what UpdateNextRollTime and SetMaxEnergy supplied.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BoardKings.Economy;
using BoardKings.Effects;
using BoardKings.GUI.ResourceChangeIndicator;
using BoardKings.Player;
using BoardKings.Services;
using BoardKings.Timing;
using BoardKings.Timing.Timer;
using BoardKings.Utils;
using BoardKings.Utils.Animation;
using MideRel.Extensions;
using RSG;
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.MainPanel
{
    public class MainPanelView : View
    {
        /// <summary>
        /// Chooses the inventory icon animation: None plays nothing, Notification fires the
        /// notification trigger, and Unlock fires the unlock trigger.
        /// </summary>
        public enum InventoryIconAnimationType
        {
            None,
            Unlock,
            Notification
        }

        /// <summary>
        /// Seconds over which a counter moves from its old value to its new one, once any start
        /// delay has passed.
        /// </summary>
        private const float CURRENCY_GRADUAL_CHANGE_DURATION = 0.7f;
        /// <summary>
        /// The score waits this long only when it rose, and premium waits the next value only when
        /// it rose; a drop counts at once.
        /// </summary>
        private const float GAINED_POPULATION_DELAY = 3.0f;
        private const float GAINED_PREMIUM_DELAY = 2.1f;
        private const float DELAY_FOR_TUTORIAL_PLUS_ICON_END = 0.5f;

        /// <summary>
        /// Animator parameter hashes for the inventory indicator; the state hash marks the state
        /// whose exit brings the badge back.
        /// </summary>
        private static readonly int InventoryNotificationIndicationTriggerName = Animator.StringToHash("StartNotification");
        private static readonly int InventoryStartIndicationTriggerName = Animator.StringToHash("StartUnlock");
        private static readonly int InventoryEndIndicationStateName = Animator.StringToHash("Post Unlock");
        private static readonly int AnimationStateClose = Animator.StringToHash("Close");

        [SerializeField]
        private CurrencyDisplayConfig[] _currencyDisplays;
        [SerializeField]
        private CashHolderController _cashHolderController;
        [SerializeField]
        private Text _tutorialBunniesLabel;
        [SerializeField]
        private Text _progressBarLabel;
        [SerializeField]
        private Text _premiumLabel;
        [SerializeField]
        private RollsInfoView _rollsInfo;

        [SerializeField]
        private GameObject _plusButton;
        [SerializeField]
        private GameObject _inventoryButton;
        [SerializeField]
        private GameObject _landmarksAvatar;
        [SerializeField]
        private GameObject _questsButton;
        [SerializeField]
        private GameObject _friendsButton;
        [SerializeField]
        private GameObject _mainMenuButton;
        [SerializeField]
        private RectTransform _inventoryIconRect;
        [SerializeField]
        private Image _inventoryAvatarIcon;
        [SerializeField]
        private Animator _inventoryIndicationAnimator;
        [SerializeField]
        private GameObject _inventoryBadgeNotification;
        [SerializeField]
        private GameObject _currencyGameObject;
        [SerializeField]
        private CanvasGroup _shopOfferCanvasGroup;
        [SerializeField]
        private GameObject _missionQuestButton;
        [SerializeField]
        private UIElementPathAnimationData _badgeDisappearAnimationData;
        [SerializeField]
        private DiceSummaryController _diceSummary;

        private WaitForSeconds _secondDelay = new WaitForSeconds(1);
        private BKResource _playerResources;
        private PlayerData _playerData;
        private int _maxPlayerEnergy;

        private bool _isFreeSpins;

        private UpdatableResource _keysValue;
        private UpdatableResource _premiumValue;
        private UpdatableResource _scoreValue;

        /// <summary>
        /// Roll-info visibility recorded by SaveState; null means nothing is pending, and
        /// RestoreTimerVisibility clears it after one use.
        /// </summary>
        private bool? _savedTimerVisibility;
        /// <summary>
        /// Stays null until UpdateNextRollTime runs, and UpdateNextRollLabel skips the timer text
        /// while it is null.
        /// </summary>
        private IReadOnlyCyclicTimer _energyTimer;
        private int _refillTick;
        /// <summary>
        /// Null until the first score count starts; a new pending promise is made only when no
        /// score count is already running.
        /// </summary>
        private Promise _populationResourceUpdated;
        /// <summary>
        /// Points at either the progress bar label or the tutorial bunnies label, switched by
        /// SetCurrentPopulationCounter; score output goes to whichever is current.
        /// </summary>
        private Text _scoreLabel;
        private long? _hyperPowerEndTimestamp;

        private List<CurrencyDisplayType> _hiddenCurrencies = new List<CurrencyDisplayType>();

        /// <summary>
        /// When false, syncing and counting leave the coin pulse and idle state alone; set by
        /// ToggleCashIconAnimator.
        /// </summary>
        private bool _animateKeyIcon = true;
        /// <summary>
        /// Gates OpenQuestMenuPanel; ShowHideQuestButton keeps it equal to the quest button's
        /// visibility.
        /// </summary>
        private bool _questButtonIsEnabled = true;
        /// <summary>
        /// Gates OpenShopClicked only; the plus button's visibility is set separately by
        /// ShowHideStoreButton.
        /// </summary>
        private bool _shopButtonEnabled = true;

        public readonly Signal DiceButtonClicked = new Signal();
        public readonly Signal SecretButtonClicked = new Signal();
        public readonly Signal OpenShopButtonClicked = new Signal();
        public readonly Signal OpenQuestMenuButtonClicked = new Signal();
        public readonly Signal OpenInventoryButtonClicked = new Signal();
        public readonly Signal OpenLandmarksButtonClicked = new Signal();
        public readonly Signal ProgressBarClicked = new Signal();

        public RectTransform InventoryIcon
        {
            get { return _inventoryIconRect; }
        }

        public bool AdminOpenable { get; set; }

        public UIElementPathAnimationData InviteBadgeAnimationData
        {
            get { return _badgeDisappearAnimationData; }
        }

        public IPromise PopulationResourceUpdated
        {
            get
            {
                // If no score count has started yet, this hands back a promise that is already
                // resolved, so callers chaining on it continue at once; during a count they get
                // the pending one.
                if (_populationResourceUpdated == null) {
                    _populationResourceUpdated = new Promise();
                    _populationResourceUpdated.Resolve();
                }
                return _populationResourceUpdated;
            }
        }

        public BKResource CurrentDisplayedResources
        {
            get { return _playerResources; }
        }

        protected override void Awake()
        {
            base.Awake();
            // The cash holder is set up before ResetResources pushes the starting key count into
            // it.
            _cashHolderController.Init();
            _cashHolderController.SetCoinsIdle();
            ResetResources();
        }

        /// <summary>
        /// Starts all three counters at zero, since Value defaults to 0, and writes that to the
        /// labels, with the progress bar label as the default score target.
        /// </summary>
        private void ResetResources()
        {
            _keysValue = new UpdatableResource(ResourceChangeIndicator.ResourceType.Keys);
            _premiumValue = new UpdatableResource(ResourceChangeIndicator.ResourceType.Gems);
            _scoreValue = new UpdatableResource(ResourceChangeIndicator.ResourceType.Population);

            _cashHolderController.HandleKeys(_keysValue.Value);
            _premiumLabel.text = _premiumValue.Value.ToString();
            _scoreLabel = _progressBarLabel;
            _scoreLabel.text = _scoreValue.Value.ToString();
        }

        public void SyncPlayerData(BKResource playerResources, PlayerData playerData)
        {
            _playerResources = playerResources;
            _playerData = playerData;

            var keys = _playerResources.Keys;
            var premium = _playerResources.PremiumCurrency;
            var population = _playerData.Score;

            // Holds the premium delay: 2.1 s when premium rose, else 0. For example, 50 to 80
            // waits 2.1 s before counting, while 80 to 50 counts at once.
            var gainedPopulationDelay = premium > _premiumValue.Value
                ? GAINED_PREMIUM_DELAY
                : 0;

            var gainedScoreDelay = population > _scoreValue.Value
                ? GAINED_POPULATION_DELAY
                : 0;

            // Keys start pulsing at once on any change; keys never get a delay.
            if (_keysValue.Value != keys
                && _animateKeyIcon
            ) {
                _cashHolderController.SetCoinsPulsing();
            }

            // Each coroutine runs synchronously up to its first yield, so it reads the old Value
            // as its starting point before the assignments below store the new targets; keys going
            // from 100 to 150 therefore count from 100.
            StartCoroutine(UpdateResourceGradually(_keysValue, keys, _cashHolderController.HandleKeys, 0));
            StartCoroutine(UpdateResourceGradually(_premiumValue, premium, HandlePremiums, gainedPopulationDelay));
            StartCoroutine(UpdateResourceGradually(_scoreValue, population, HandleScore, gainedScoreDelay));

            // Value is set to the target now, not when counting ends, so a later sync measures its
            // change from this target while IntermediateValue still carries the shown number.
            _keysValue.Value = keys;
            _premiumValue.Value = premium;
            _scoreValue.Value = population;
        }

        private void HandleScore(long score)
        {
            _scoreLabel.text = score.GetCommaCurrency();
        }

        private void HandlePremiums(long premium)
        {
            _premiumLabel.text = premium.GetCommaCurrency();
        }

        public void UpdateNextRollTime(IReadOnlyCyclicTimer energyTimer, int refillTick, long? endHyperPowerTimestamp)
        {
            _energyTimer = energyTimer;
            _refillTick = refillTick;
            _hyperPowerEndTimestamp = endHyperPowerTimestamp;
            UpdateNextRollLabel();
        }

        public void RescaleCurrencyGameObject(float scale)
        {
            _currencyGameObject.transform.localScale = new Vector3(scale, scale, scale);
        }

        public void SetMaxEnergy(int maxEnergy)
        {
            _maxPlayerEnergy = maxEnergy;
        }

        /// <summary>
        /// Counts one resource from its stored Value to newValue, calling setValue with the shown
        /// number each frame. It tracks shared progress in the UpdatableResource, so overlapping
        /// calls add their changes into one IntermediateValue.
        /// </summary>
        private IEnumerator UpdateResourceGradually(UpdatableResource updatableResource, long newValue, Action<long> setValue, float delay)
        {
            var oldValue = updatableResource.Value;

            // No change means no animation and no change to the population promise.
            if (oldValue == newValue) {
                yield break;
            }

            // Only the first of several overlapping score counts replaces the promise, so all of
            // them settle that one promise.
            if (updatableResource.ResourceType == ResourceType.Population
                && !updatableResource.IsUpdating
            ) {
                _populationResourceUpdated = new Promise();
            }

            // The first running count seeds IntermediateValue from Value; later ones keep adding
            // to the number already shown.
            updatableResource.UpdatingStart();
            setValue.SafeInvoke(updatableResource.IntermediateValue);

            if (updatableResource.ResourceType == ResourceType.Keys && _animateKeyIcon)
            {
                _cashHolderController.SetCoinsPulsing();
            }

            if (delay > 0) {
                yield return new WaitForSeconds(delay);
            }

            var time = 0f;
            var differenceAmount = newValue - oldValue;
            var progressValue = 0L;
            var progressPrecentage = 0f;
            var previousProgressPrecentage = 0f;
            var previousProgressValue = 0L;

            while (time < CURRENCY_GRADUAL_CHANGE_DURATION)
            {
                time += Time.deltaTime;

                var timeFraction = time / CURRENCY_GRADUAL_CHANGE_DURATION;
                // Lerp clamps the fraction to 0..1, and the loop only ends once time reaches 0.7
                // s, so the last pass always uses 1 and adds the whole difference.
                progressPrecentage = Mathf.Lerp(0, 1, timeFraction);

                // Cumulative share of the difference, truncated toward zero; for example, going
                // from 100 to 150, at 0.35 s this gives 50 * 0.5 = 25.
                progressValue = (long)(differenceAmount * (double)progressPrecentage);

                // Only the step since the previous frame is added, so IntermediateValue picks up
                // exactly this call's difference even when another count is adding its own.
                if (progressPrecentage > previousProgressPrecentage)
                {
                    updatableResource.IntermediateValue += progressValue - previousProgressValue;
                    setValue.SafeInvoke(updatableResource.IntermediateValue);
                    previousProgressValue = progressValue;
                    previousProgressPrecentage = progressPrecentage;
                }

                yield return new WaitForEndOfFrame();
            }

            setValue.SafeInvoke(updatableResource.IntermediateValue);
            // Whichever resource finishes sets the coins idle, not only keys.
            if (_animateKeyIcon)
            {
                _cashHolderController.SetCoinsIdle();
            }
            
            updatableResource.UpdatingDone();

            // The promise settles only when the last of any overlapping score counts has finished.
            if (updatableResource.ResourceType == ResourceType.Population
                && !updatableResource.IsUpdating
            ) {
                _populationResourceUpdated.Resolve();
            }

            // Ends by writing this call's target directly, which replaces the counted number on
            // the label.
            setValue.SafeInvoke(newValue);
            yield return null;
        }

        /// <summary>
        /// With AdminOpenable off this acts as the shop button and obeys its gate; with it on, it
        /// sends SecretButtonClicked instead.
        /// </summary>
        public void KeysClicked()
        {
            if (AdminOpenable == false) {
                OpenShopClicked();
            } else {
                SecretButtonClicked.Dispatch();
            }
        }

        public void OpenShopClicked()
        {
            if (!_shopButtonEnabled) {
                return;
            }

            OpenShopButtonClicked.Dispatch();
        }

        // the thrown dice and their sum; the promise reports the summary animation's progress
        public strange.extensions.promise.api.IPromise ShowDiceResult(List<byte> diceResults, bool isDouble)
        {
            return _diceSummary.ShowDiceResult(diceResults, isDouble);
        }

        public void HideDiceResult()
        {
            _diceSummary.EndDoubleAnimation();
        }

        public void SetInventoryIcon(Sprite flatAvatar)
        {
            _inventoryAvatarIcon.sprite = flatAvatar;
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            // The loop lives while the GameObject is active; deactivating the object stops the
            // coroutine, and the next enable starts a new one.
            StartCoroutine(UpdateNextRollLabelRoutine());
        }

        private IEnumerator UpdateNextRollLabelRoutine()
        {
            while (true) {
                UpdateNextRollLabel();
                yield return _secondDelay;
            }
        }

        private void UpdateNextRollLabel()
        {
            // There are three cases. Below the cap, the timer shows for the next roll (for
            // example, 3 of 5). At the cap, with a hyper-power end still in the future, the timer
            // shows with energy marked full. Otherwise it is hidden. Energy comes from the
            // resources last passed to SyncPlayerData, and until SetMaxEnergy runs the cap is 0,
            // so energy counts as full.
            if (_playerResources.Energy < _maxPlayerEnergy) {
                _rollsInfo.IsEnergyFull = false;
                _rollsInfo.ShowTimer(true);
            } else if (_hyperPowerEndTimestamp != null && _hyperPowerEndTimestamp.Value.GetTimeSpanBetweenNowAndTimestamp() > TimeSpan.Zero) {
                    _rollsInfo.IsEnergyFull = true;
                    _rollsInfo.ShowTimer(true);
            } else {
                _rollsInfo.IsEnergyFull = true;
                _rollsInfo.ShowTimer(false);
            }

            if (_energyTimer == null) {
                return;
            }

            _rollsInfo.UpdateNextRollLabel(_energyTimer, _refillTick, _hyperPowerEndTimestamp);
        }

        public void SetRollsInfoType(IActivePerks activePerks, bool isCapacityBigger)
        {
            _rollsInfo.SetRollsInfoType(activePerks, isCapacityBigger);
        }

        public void ShowHideTimer(bool show)
        {
            InternalShowHideTimer(show);

            // Showing the timer also applies a visibility saved by SaveState, so a timer saved as
            // hidden stays hidden and the saved value is used once; hiding leaves the saved value
            // pending.
            if (show && _savedTimerVisibility != null) {
                RestoreTimerVisibility();
            }
        }

        private void RestoreTimerVisibility()
        {
            if (_savedTimerVisibility == null) {
                return;
            }

            InternalShowHideTimer((bool)_savedTimerVisibility);

            _savedTimerVisibility = null;
        }

        private void InternalShowHideTimer(bool show)
        {
            _rollsInfo.gameObject.SafeSetActive(show);
        }

        public void ShowHideMenuButton(bool show)
        {
            InternalShowHideMenuButton(show);
        }

        private void InternalShowHideMenuButton(bool show)
        {
            _mainMenuButton.SafeSetActive(show);
        }

        /// <summary>
        /// Only the first config whose Type matches is toggled; the score label switch below runs
        /// even when none matches.
        /// </summary>
        public void ShowHideCurrency(CurrencyDisplayType currencyDisplay, bool show)
        {
            foreach (CurrencyDisplayConfig currency in _currencyDisplays)
            {
                if (currency.Type == currencyDisplay)
                {
                    if (show == false)
                    {
                        if (!_hiddenCurrencies.Contains(currencyDisplay))
                        {
                            _hiddenCurrencies.Add(currencyDisplay);
                        }
                    }
                    else
                    {
                        _hiddenCurrencies.Remove(currencyDisplay);
                    }

                    currency.Target.gameObject.SafeSetActive(show);

                    break;
                }
            }

            SetCurrentPopulationCounter(currencyDisplay, show);
        }

        /// <summary>
        /// Only showing matters here: TutorialBunnies or ProgressBar moves score output to that
        /// label, other types keep the current one, and the label gets the target Value rather than
        /// the number mid-count.
        /// </summary>
        private void SetCurrentPopulationCounter(CurrencyDisplayType currencyDisplay, bool show)
        {
            if (show)
            {
                switch (currencyDisplay)
                {
                    case CurrencyDisplayType.TutorialBunnies:
                        {
                            _scoreLabel = _tutorialBunniesLabel;
                        }
                        break;

                    case CurrencyDisplayType.ProgressBar:
                        {
                            _scoreLabel = _progressBarLabel;
                        }
                        break;
                }

                _scoreLabel.text = _scoreValue.Value.ToString();
            }
        }

        public void ToggleCashIconAnimator(bool enable)
        {
            // Coins return to idle before the animator is switched and before further pulse and
            // idle calls are suppressed.
            _cashHolderController.SetCoinsIdle();
            _cashHolderController.EnableCoinsAnimator(enable);
            _animateKeyIcon = enable;
        }

        public void ShowHideInventoryButton(bool show)
        {
            _inventoryButton.SafeSetActive(show);
        }

        public void ShowHideMissionQuestButton(bool show)
        {
            _missionQuestButton.SafeSetActive(show);
        }

        /// <summary>
        /// Once the landmarks avatar is active, ButtonClicked sends OpenLandmarksButtonClicked
        /// instead of the inventory signal.
        /// </summary>
        public void SetLandmarksButtonActive(InventoryIconAnimationType animationType)
        {
            _inventoryAvatarIcon.gameObject.SafeSetActive(false);
            _landmarksAvatar.SafeSetActive(true);
            PlayInventoryIndication(animationType);
        }

        /// <summary>
        /// The mission and friends buttons need both show and their own flag; the inventory and
        /// quest buttons follow show alone.
        /// </summary>
        public void ShowHideBottomButtons(bool show, bool showFriendIcon, bool showMissionIcon)
        {
            ShowHideInventoryButton(show);
            ShowHideQuestButton(show);
            ShowHideMissionQuestButton(show && showMissionIcon);
            ShowHideFriendsButton(show && showFriendIcon);
        }

        public void ShowHideTopUI(bool show, bool showMenuButton)
        {
            _currencyGameObject.SafeSetActive(show);
            // The shop offer stays active but turns invisible and stops taking clicks; the menu
            // button follows showMenuButton, not show.
            _shopOfferCanvasGroup.alpha = show ? 1 : 0;
            _shopOfferCanvasGroup.interactable = show;
            _shopOfferCanvasGroup.blocksRaycasts = show;
            InternalShowHideMenuButton(showMenuButton);
        }

        public void ShowHideFriendsButton(bool show)
        {
            _friendsButton.SafeSetActive(show);
        }

        public void ShowHideQuestButton(bool show)
        {
            _questButtonIsEnabled = show;
            _questsButton.SafeSetActive(show);
        }

        public void EnableDisableShop(bool enable)
        {
            _shopButtonEnabled = enable;
        }

        /// <summary>
        /// The badge is hidden while the indicator plays. It comes back when the animator's
        /// BasicAnimationState reports an exit from the Post Unlock state, or at once if the
        /// animator has no such behaviour.
        /// </summary>
        public void PlayInventoryIndication(InventoryIconAnimationType animationType)
        {
            if (animationType == InventoryIconAnimationType.None) {
                return;
            }

            _inventoryBadgeNotification.SafeSetActive(false);

            var triggerName = animationType == InventoryIconAnimationType.Notification
                ? InventoryNotificationIndicationTriggerName
                : InventoryStartIndicationTriggerName;

            _inventoryIndicationAnimator.SetTrigger(triggerName);

            var inventoryAnimationState = _inventoryIndicationAnimator.GetBehaviour<BasicAnimationState>();

            if (inventoryAnimationState == null) {
                _inventoryBadgeNotification.SafeSetActive(true);
                return;
            }

            inventoryAnimationState
                .GetExitPromise(InventoryEndIndicationStateName)
                .Then(() =>
                {
                    _inventoryBadgeNotification.SafeSetActive(true);
                });
        }

        public void OpenQuestMenuPanel()
        {
            if (_questButtonIsEnabled) {
                OpenQuestMenuButtonClicked.Dispatch();
            }
        }

        public void PressedProgressBar()
        {
            ProgressBarClicked.Dispatch();
        }

        /// <summary>
        /// Records whether the roll info is active, so a later ShowHideTimer(true) can put it back.
        /// </summary>
        public void SaveState()
        {
            _savedTimerVisibility = _rollsInfo.gameObject.activeSelf;
        }

        public void ShowHideStoreButton(bool show)
        {
            _plusButton.SafeSetActive(show);
        }

        public void ButtonClicked()
        {
            if(_landmarksAvatar.activeSelf) {
                OpenLandmarks();
            } else {
                OpenInventory();
            }
        }

        private void OpenInventory()
        {
            OpenInventoryButtonClicked.Dispatch();
        }

        private void OpenLandmarks()
        {
            OpenLandmarksButtonClicked.Dispatch();
        }

        /// <summary>
        /// Counter state for one resource, shared by all its counting coroutines; the running count
        /// decides which call seeds IntermediateValue and when the score promise settles.
        /// </summary>
        private class UpdatableResource
        {
            private int _runningCoroutines;

            public UpdatableResource(ResourceType resource)
            {
                ResourceType = resource;
            }

            public long Value { get; set; }

            public long IntermediateValue { get; set; }

            public ResourceType ResourceType { get; private set; }

            public bool IsUpdating
            {
                get
                {
                    return _runningCoroutines > 0;
                }
            }

            public void UpdatingStart()
            {
                // The first start resets a negative count and seeds IntermediateValue from Value.
                if (_runningCoroutines <= 0)
                {
                    _runningCoroutines = 0;
                    IntermediateValue = Value;
                }

                ++_runningCoroutines;
            }

            public void UpdatingDone()
            {
                --_runningCoroutines;

                // Extra UpdatingDone calls are clamped, so the count never goes below zero.
                if (_runningCoroutines < 0)
                {
                    _runningCoroutines = 0;
                }
            }
        }
    }
}
