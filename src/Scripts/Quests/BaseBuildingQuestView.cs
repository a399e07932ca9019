/*
 * Base view for a quest attached to a building. Setup stores the quest data, positions and fills
 * the view, closes its bubble and sets its animator, then raises SetupFinished so a waiting
 * mediator can compute affordability. Enable and disable switch between two color sets and here
 * also activate or deactivate the object. Reset clears the data and the setup flag so the view can
 * be set up again.
 */
using BoardKings.Building;
using BoardKings.Economy;
using BoardKings.GUI.MainPanel;
using MideRel.Extensions;
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.Quests
{
    public abstract class BaseBuildingQuestView : BaseQuestView
    {
        [SerializeField] protected QuestViewColorData _disabledColors;
        [SerializeField] protected QuestViewColorData _enabledColors;

        protected BuildingQuestData _questData;

        /// <summary>
        /// State names are hashed once, so animator checks compare integers.
        /// </summary>
        private static readonly int BigQuestAnimatorStateName = Animator.StringToHash("Quest_Breathing pulse 2");
        private static readonly int NormalQuestAnimatorStateName = Animator.StringToHash("Idle");
        private static readonly int DefaultQuestAnimatorStateName = Animator.StringToHash("Quest_Default");
        private static readonly int StateResolverAnimationStateName = Animator.StringToHash("State Resolver");

        public readonly Signal SetupFinished = new Signal();

        public bool IsSetupFinished { get; private set; }

        public BuildingQuestData QuestData { get { return _questData; } }

        protected void InternalSetup(BuildingQuestData questData, Vector3 buildingWorldPosition)
        {
            _questData = questData;

            ApplyAttachmentPosition(buildingWorldPosition);
            SyncQuestCanvasPosition();
            ApplyQuestIcon();
            ApplyQuestText();
            FastCloseBubble();
            ApplyDefaultAnimatorState();

            // The flag is set before dispatch, so listeners and a later InternalInitialize both
            // see the view as ready.
            IsSetupFinished = true;
            SetupFinished.Dispatch();
        }

        protected override void InternalEnableQuestView()
        {
            ApplyColors(true);
            gameObject.SetActive(true);
        }

        protected override void InternalDisableQuestView()
        {
            ApplyColors(false);
            // The bubble closes before the object is deactivated.
            CloseBubble();
            gameObject.SetActive(false);
        }

        protected virtual void ApplyColors(bool isEnabled)
        {
            var questColorData = GetQuestColors(isEnabled);

            _buyButtonText.color = questColorData.ButtonTextColor;
            _questFill.color = questColorData.QuestFillColor;
            _questPointerFill.color = questColorData.QuestFillColor;
        }

        private QuestViewColorData GetQuestColors(bool isEnabled)
        {
            return isEnabled ? _enabledColors : _disabledColors;
        }

        protected virtual void ApplyQuestText()
        {
            var isRepair = _questData.UpgradeData.QuestType == QuestType.Repair;
            // Repair quests read FIX; every other quest type reads UPGRADE.
            _buyButtonText.text = isRepair ? "FIX" : "UPGRADE";
        }

        protected override void InternalReset()
        {
            _questData = null;
            IsSetupFinished = false;
        }

        /// <summary>
        /// Funds and score are unused at this level; only the quest data and position reach
        /// InternalSetup.
        /// </summary>
        public virtual void Setup(BKResource availableFunds, int currentScore, BuildingQuestData questData, Vector3 buildingWorldPosition)
        {
            InternalSetup(questData, buildingWorldPosition);
        }

        public abstract void UpdateAvailableFunds(BKResource availableFunds, int currentScore = 0);

        protected abstract void ApplyQuestIcon();

        protected virtual void ApplyDefaultAnimatorState()
        {
            // Only when layer 0 sits in the default or state-resolver state does this pick an idle
            // state; any other running animation is left alone.
            var isInDefaultState =
                _questAnimator.GetCurrentAnimatorStateInfo(0).shortNameHash == DefaultQuestAnimatorStateName
                || _questAnimator.GetCurrentAnimatorStateInfo(0).shortNameHash == StateResolverAnimationStateName;

            if (!isInDefaultState)
            {
                return;
            }

            // BigModeAvailable selects the breathing pulse state instead of Idle.
            _questAnimator.Play(BigModeAvailable ? BigQuestAnimatorStateName : NormalQuestAnimatorStateName);
        }
    }
}
