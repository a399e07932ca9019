/*
 * Builds the standard mayor message. It derives a mission state from the upgrade data, sets the
 * message text to done or in progress from that state, and passes the state and a button caption
 * to the button controller. When the mayor cannot upgrade, the button is forced to Disabled, while
 * the message text still follows the computed state.
 */
using BoardKings.Building;
using BoardKings.Economy;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.MissionPanel.Mayor
{
    public class StandardMayorMissionMessage : BaseMayorMessage
    {
        /// <summary>
        /// These are button captions; state and quest combinations not matched in GetButtonText get
        /// an empty caption.
        /// </summary>
        private const string DISABLED_BUTTON_TEXT = "COMPLETE ALL QUESTS";
        private const string LEVEL_UP_BUY_BUTTON = "NEXT LEVEL";
        private const string LAYOUT_QUEST_DONE_BUTTON = "MOVE TO NEW BOARD";
        
        private const string MAYOR_QUEST_IN_PROGRESS = "LEVEL UP TO GET\nSPECIAL BONUSES";
        private const string MAYOR_QUEST_DONE = "WELL DONE!\nLET'S MOVE ON!";
        
        [SerializeField]
        private Text _mayorMessage;
        [SerializeField]
        private MayorButtonController _buttonController;

        public override void Initialize(MayorData mayorData)
        {
            // With no data the message and button keep whatever they showed before.
            if (mayorData == null)
            {
                return;
            }

            BasicMissionData mayorMission = mayorData.MayorMission;

            MayorMissionState missionState = GetMissionState(mayorMission);
            SetUpText(missionState);
            SetUpButton(mayorMission, missionState, mayorData.CanUpgrade);
        }

        private void SetUpText(MayorMissionState state)
        {
            _mayorMessage.text = state == MayorMissionState.Done ? MAYOR_QUEST_DONE : MAYOR_QUEST_IN_PROGRESS;
        }

        private void SetUpButton(BasicMissionData mayorMission, MayorMissionState state, bool canUpgrade)
        {
            // The caption is taken from the computed state, not the forced Disabled one, so when
            // canUpgrade is false the disabled button shows the caption of the computed state.
            _buttonController.SetUp(mayorMission , canUpgrade ? state : MayorMissionState.Disabled, GetButtonText(mayorMission, state));
        }

        private MayorMissionState GetMissionState(BasicMissionData mayorMission)
        {
            BuildingUpgradeData upgradeData = mayorMission.UpgradeData;
            // The mission is Disabled while target progress is above current progress, e.g. 7
            // needed with 5 reached; equal progress passes.
            bool isProgressLower = upgradeData.TargetProgress > upgradeData.CurrentProgress;
            
            if (isProgressLower)
            {
                return MayorMissionState.Disabled;
            }
            
            if (upgradeData.QuestType == QuestType.NewLayout)
            {
                // A NewLayout quest is Done once its item balance reaches the requirement, e.g. 5
                // of 5; below that it is bought with coins.
                bool hasEnoughItemsToBuy = upgradeData.QuestItemsBalance >= upgradeData.QuestItemsRequired;
                return hasEnoughItemsToBuy ? MayorMissionState.Done : MayorMissionState.BuyWithCoins;
            }
            else
            {
                // Every other quest type is bought with gems, either through the gem filler or in
                // full, as the quest model decides.
                bool eligibleForIueFiller = mayorMission.QuestModel.IsEligibleForGemFiller(upgradeData, mayorMission.PlayerResources);
                return eligibleForIueFiller ? MayorMissionState.BuyWithGemFiller : MayorMissionState.BuyWithGems;
            }
        }

        private string GetButtonText(BasicMissionData mayorMission, MayorMissionState state)
        {
            if (state == MayorMissionState.Disabled)
            {
                return DISABLED_BUTTON_TEXT;
            }
            
            var questType = mayorMission.UpgradeData.QuestType;
            if (questType == QuestType.CityUpgrade && state == MayorMissionState.BuyWithCoins)
            {
                return LEVEL_UP_BUY_BUTTON;
            }
            else if(questType == QuestType.NewLayout && state == MayorMissionState.Done)
            {
                return LAYOUT_QUEST_DONE_BUTTON;
            }

            // Any other combination, such as a gem purchase, gets an empty caption.
            return string.Empty;
        }
    }
}
