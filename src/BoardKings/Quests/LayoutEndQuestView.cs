/*
 * View for the layout end quest bubble, with intro, brick collection, buy bricks and finish
 * sections, only one of which is active at a time. HandleState picks the section from quest
 * progress and item counts and forces the intro on the first visit until the items are complete.
 * OpenBubble raises QuestOpenRequestedSignal before choosing the state so the mediator can push
 * fresh data through UpdateQuestData, and CloseBubble raises QuestClosedSignal. On the first
 * visit, enabling the view opens the bubble automatically; later enables only restore the finish
 * pulse.
 */
using BoardKings.Building;
using BoardKings.Economy;
using BoardKings.Scriptables;
using BoardKings.Utils;
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.Quests
{
    /// <summary>
    /// Responsible of view operations relative to the layout quest
    /// </summary>
    public class LayoutEndQuestView : BaseBunnyQuestView
    {
        private const string ITEMS_COUNTER_FORMAT = "{0}/{1}";
        private const string ITEM_REMAIN_FORMAT = "GET {0} BRICK"; 
        private const string ITEMS_REMAIN_FORMAT = "GET {0} BRICKS";

        /// <summary>
        /// Animator parameter hashes are computed once and shared by every instance.
        /// </summary>
        private static readonly int PulseHash = Animator.StringToHash("shouldPulse");
        private static readonly int OpenHash = Animator.StringToHash("open");
        private static readonly int CloseHash = Animator.StringToHash("close");

        [SerializeField] private Image _questSlider;
        [SerializeField] private Text[] _questCounters;
        [SerializeField] private Text _questDescription;
        [SerializeField] private Text _questPurchasePrice;
        [SerializeField] private GameObject _questIntroSection;
        [SerializeField] private GameObject _questBrickSection;
        [SerializeField] private GameObject _questBricksBuySection;
        [SerializeField] private GameObject _questFinishSection;
        
        [SerializeField] private Button _questFinishButton;
        [SerializeField] private GameObject _finishButtonOverlay;

        [SerializeField] private Color _defaultPriceColor;

        /// <summary>
        /// Guards enable and disable so the view is not shown or reset twice in a row.
        /// </summary>
        private bool _isVisible;
        private QuestState _state;
        private BaseQuestData _quest;

        public Signal QuestButtonPressedSignal = new Signal();
        public Signal QuestOpenRequestedSignal = new Signal();
        public Signal QuestClosedSignal = new Signal();

        private enum QuestState
        {
            None,
            Intro,
            BrickCollection,
            BuyBricks,
            Finish
        }

        /// <summary>
        /// Stays true until the bubble is first closed or the object is disabled.
        /// </summary>
        private bool _isFirstVisit = true;

        public override void Setup(BuildingUpgradeData upgradeData, Transform bunnyTransform, int playerLevel)
        {
            base.Setup(upgradeData, bunnyTransform, playerLevel);
            _quest = upgradeData;
            _bunnyTransform = bunnyTransform;
            IsSetup = true;
            _isQuestOn = true;
            // Setup always starts in the intro section with the finish button enabled.
            SetState(QuestState.Intro);
            SetupFinished.Dispatch();
            DisableEnableFinishButton(true);
        }

        /// <summary>
        /// Find any relevant UI elements and update their values
        /// </summary>
        /// <param name="quest">The quest data</param>
        public void UpdateQuestData(BaseQuestData quest, BKResource playerResource)
        {
            // Stored even when null, which makes later HandleState calls return without changing
            // anything.
            _quest = quest;

            if (quest == null)
            {
                return;
            }

            // update UI elements
            if (_questSlider != null)
            {
                // Avoids dividing by zero; a quest requiring no items shows a full slider.
                if (quest.QuestItemsRequired > 0)
                {
                    _questSlider.fillAmount = (float)quest.QuestItemsBalance / (float)quest.QuestItemsRequired;
                }
                else
                {
                    _questSlider.fillAmount = 1f;
                }
            }

            foreach (Text counter in _questCounters)
            {
                counter.text = string.Format(ITEMS_COUNTER_FORMAT, quest.QuestItemsBalance, quest.QuestItemsRequired);
            }

            int itemsNeeded = quest.QuestItemsRequired - quest.QuestItemsBalance;
            // 7 of 10 items gives "GET 3 BRICKS"; one needed, and also zero or fewer, uses the
            // singular text.
            _questDescription.text = string.Format(itemsNeeded > 1 ? ITEMS_REMAIN_FORMAT : ITEM_REMAIN_FORMAT, itemsNeeded);
            // The price is colored as not affordable when the owned premium currency is below the
            // price.
            SetPriceLabel(quest.Price.PremiumCurrency, playerResource.PremiumCurrency);
            HandleState();
        }

        public void DisableEnableFinishButton(bool enable)
        {
            _questFinishButton.interactable = enable;
            GameObjectUtils.SafeSetActive(_finishButtonOverlay, !enable);
        }

        protected override void InternalEnableQuestView()
        {
            // Skipped when already visible or when inactive in the hierarchy.
            if (_isVisible || !gameObject.activeInHierarchy)
            {
                return;
            }

            _isVisible = true;
            ShowClosedState();
            if (_isFirstVisit)
            {
                OpenBubble();
            }
            else
            {
                // Later visits do not auto-open; they only restore the pulse when the finish
                // section is active.
                _questAnimator.SetBool(PulseHash, _state == QuestState.Finish);
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            InternalEnableQuestView();
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            InternalDisableQuestView();
            _isVisible = false;
            _isFirstVisit = false;
        }

        public void PressBubbleButton()
        {
            // The first press opens the bubble, and a press while it is open is the quest action
            // handled by the mediator.
            if (IsOpen)
            {
                QuestButtonPressedSignal.Dispatch();
            }
            else
            {
                OpenBubble();
            }
        }

        public void PressHelpButton()
        {
            SetState(QuestState.Intro);
        }

        public override void OpenBubble()
        {
            // Calling this while open closes the bubble instead.
            if (IsOpen)
            {
                CloseBubble();
                return;
            }

            // Dispatched before HandleState so the mediator can update _quest before the state is
            // chosen.
            QuestOpenRequestedSignal.Dispatch();
            HandleState();
            _questAnimator.SetTrigger(OpenHash);
            IsOpen = true;
        }

        private void HandleState()
        {
            if (_quest == null)
            {
                return;
            }
            // Progress and items complete gives Finish; a first visit without all items gives
            // Intro; otherwise complete progress gives BuyBricks and incomplete gives
            // BrickCollection. For example, progress done, 7 of 10 items and not the first visit
            // gives BuyBricks.
            bool questComplete = _quest.CurrentProgress >= _quest.TargetProgress;
            bool questItemsComplete = _quest.QuestItemsBalance >= _quest.QuestItemsRequired;
            QuestState newState = _state;

            if (questComplete && questItemsComplete)
            {
                newState = QuestState.Finish;
            }
            else if (_isFirstVisit && !questItemsComplete)
            {
                newState = QuestState.Intro;
            }
            else
            {
                if (questComplete)
                {
                    newState = QuestState.BuyBricks;
                }
                else
                {
                    newState = QuestState.BrickCollection;
                }
            }

            // An unchanged state skips SetState, so the sections and pulse are not reapplied.
            if (newState == _state)
            {
                return;
            }

            SetState(newState);
        }

        public override void CloseBubble()
        {
            if (!IsOpen)
            {
                return;
            }

            // After the first close, the intro is no longer forced.
            _isFirstVisit = false;
            _questAnimator.SetTrigger(CloseHash);
            IsOpen = false;
            QuestClosedSignal.Dispatch();
        }

        protected override void InternalDisableQuestView()
        {
            if(!_isVisible)
            {
                return;
            }

            ResetQuestView();
        }

        private void ResetQuestView()
        {
            // Rebind followed by Update(0) puts the animator straight back into its default pose.
            _questAnimator.Rebind();
            _isVisible = false;
            _questAnimator.Update(0);
            IsOpen = false;
        }

        private void SetState(QuestState state)
        {
            // Each section is active only for its own state, and the finish state also makes the
            // bubble pulse.
            GameObjectUtils.SafeSetActive(_questIntroSection.gameObject, state == QuestState.Intro);
            GameObjectUtils.SafeSetActive(_questBricksBuySection.gameObject, state == QuestState.BuyBricks);
            GameObjectUtils.SafeSetActive(_questBrickSection.gameObject, state == QuestState.BrickCollection);
            GameObjectUtils.SafeSetActive(_questFinishSection.gameObject, state == QuestState.Finish);
            _questAnimator.SetBool(PulseHash, state == QuestState.Finish);
            _state = state;
        }

        private void SetPriceLabel(int priceAmount, long currencyOwned)
        {
            // The price is shown in short suffixed form.
            _questPurchasePrice.text = StringFormattingUtils.GetShortSuffixedNumberDisplay(priceAmount);
            _questPurchasePrice.color = currencyOwned < priceAmount
                ? BKGraphicSettings.Settings.GetColor(BKColorType.NotEnoughRss)
                : _defaultPriceColor;
        }
    }
}
