/*
 * Quest view for a building gated by progress. Until the score reaches the target it shows a lock
 * icon and progress bar; after that it shows the regular content with the upgrade icon and bubble.
 * UpdateAvailableFunds picks one of three modes from score and funds, refreshes icons and bubble
 * only when the gate flips, and refills the pricing section and progress bar on every call. Unlike
 * its base, enable and disable only change colors and leave the object active.
 */
using BoardKings.Economy;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.Quests
{
    public abstract class BaseDependencyBuildingQuestView : BaseBuildingQuestView
    {
        [SerializeField]
        private DependencyQuestListItemPricingSection _resourceDisplay;
        
        [SerializeField]
        private RectTransform _regularQuestContent;

        [SerializeField]
        protected Image _lockIcon;

        [SerializeField]
        protected Image _upgradeIcon;

        [SerializeField]
        protected GameObject _bubbleRoot;

        [SerializeField]
        protected GameObject _progressBarRoot;

        [SerializeField]
        private Slider _progressBarSlider;
        
        [SerializeField]
        private Image _progressBarFill;

        /// <summary>
        /// True once the score reaches the target progress; reset to false.
        /// </summary>
        protected bool _conditionsMet;
        
        protected static readonly int AnimationDependencyOpenTrigger = Animator.StringToHash("dependency_open");
        protected static readonly int AnimationDependencyCloseTrigger = Animator.StringToHash("dependency_close");
        protected static readonly int AnimationDependencyClosedState = Animator.StringToHash("Dependency_Closed");
        protected static readonly int AnimationDependencyOpenedState = Animator.StringToHash("Dependency_Opened");

        public override void UpdateAvailableFunds(BKResource availableFunds, int currentScore)
        {
            var mode = GetDisplayMode(availableFunds, QuestData.UpgradeData.TargetProgress, currentScore);
            var wasConditionsMet = _conditionsMet;
            _conditionsMet = (mode != DependencyQuestListItemPricingSection.Mode.ConditionsUnmet);
            _regularQuestContent.gameObject.SetActive(_conditionsMet);

            // Bubble state and icons are refreshed only when the gate flips, not on every funds
            // update.
            if (wasConditionsMet != _conditionsMet)
            {
                ShowCurrentBubbleState();
                ApplyQuestIcon();
            }
            
            _resourceDisplay.Populate(mode, QuestData.UpgradeData.Price, availableFunds, QuestData.UpgradeData.TargetProgress, currentScore);


            // The bar spans minimum to target progress; with min 0, target 100 and current 40 it
            // shows 40 percent.
            _progressBarSlider.minValue = QuestData.UpgradeData.MinimumProgress;
            _progressBarSlider.maxValue = QuestData.UpgradeData.TargetProgress;
            _progressBarSlider.value = QuestData.UpgradeData.CurrentProgress;

            // The fill color is looked up by building type.
            _progressBarFill.color = ProgressionDependencyColorConsts.Map[QuestData.BuildingTileData.BuildingData.Type];
        }

        DependencyQuestListItemPricingSection.Mode GetDisplayMode(BKResource availableFunds, int requiredScore, int currentScore)
        {
            DependencyQuestListItemPricingSection.Mode mode;
            // The score is checked before funds: with required 100 and current 80 the mode is
            // ConditionsUnmet even if the price is affordable.
            if (currentScore < requiredScore)
            {
                mode = DependencyQuestListItemPricingSection.Mode.ConditionsUnmet;
            }
            else if (availableFunds.CanAfford(QuestData.UpgradeData.Price))
            {
                mode = DependencyQuestListItemPricingSection.Mode.Enabled;
            }
            else
            {
                mode = DependencyQuestListItemPricingSection.Mode.CannotAfford;
            }

            return mode;
        }
    
        protected override void InternalEnableQuestView()
        {
            ApplyColors(true);
        }

        protected override void InternalDisableQuestView()
        {
            ApplyColors(false);
        }

        protected override void ApplyQuestIcon()
        {
            _lockIcon.gameObject.SetActive(!_conditionsMet);
            _upgradeIcon.gameObject.SetActive(_conditionsMet);
            _bubbleRoot.SetActive(_conditionsMet);
            _progressBarRoot.SetActive(!_conditionsMet);
        }

        protected override void ShowOpenedState()
        {
            if (_conditionsMet)
            {
                base.ShowOpenedState();
            }
            else
            {
                // While locked, the dependency state is played at normalized time 1, which jumps
                // to its end instead of animating.
                _questAnimator.Play(AnimationDependencyOpenedState, -1, 1);
            }
        }

        protected override void ShowClosedState()
        {
            if (_conditionsMet)
            {
                base.ShowClosedState();
            }
            else
            {
                _questAnimator.Play(AnimationDependencyClosedState, -1, 1);
            }
        }

        protected override void InternalReset()
        {
            base.InternalReset();
            // The flag is cleared after the base reset, so the next setup starts locked.
            _conditionsMet = false;
        }
    }
}
