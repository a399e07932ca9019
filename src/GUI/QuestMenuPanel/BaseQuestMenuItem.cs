/*
 * Holds the data for one quest menu entry and reports presses on it. Initialize stores a shared
 * payload and the signal. PressedQuestButton dispatches this item on that signal. ActionAccepted
 * forwards acceptance to whichever button a subclass put in _selectedButton. Initialize must run
 * before any press, and _selectedButton must be set before ActionAccepted is called.
 */
using BoardKings.Economy;
using BoardKings.MissionPanel;
using BoardKings.Building;
using BoardKings.LoginSettings;
using BoardKings.Player;
using BoardKings.Player.Profile;
using BoardKings.Quests;
using BoardKings.Timing.Timer;
using RSG;
using strange.extensions.signal.impl;
using UnityEngine;

namespace BoardKings.GUI.QuestMenuPanel
{
    public abstract class BaseQuestMenuItem : MonoBehaviour
    {
        /// <summary>
        /// Subclasses assign it; the base class only reads it in ActionAccepted, with no null
        /// check.
        /// </summary>
        protected BaseQuestMenuButton _selectedButton;
        
        Signal<BaseQuestMenuItem> _questPressedSignal;
        QuestItemPayload _payload;

        public QuestItemPayload Payload
        {
            get { return _payload; }
        }

        public virtual void Initialize(QuestItemPayload payload, Signal<BaseQuestMenuItem> questPressedSignal)
        {
            _questPressedSignal = questPressedSignal;
            _payload = payload;
        }

        public void ActionAccepted()
        {
            _selectedButton.PressAccepted();
        }

        public void PressedQuestButton()
        {
            _questPressedSignal.Dispatch(this);
        }

        /// <summary>
        /// Bundle of everything a button needs to draw one quest: building data before and after
        /// the upgrade, sprite promises, services, player resources, and score and land reward
        /// values.
        /// </summary>
        public class QuestItemPayload
        {
            public BaseQuestData UpgradeData;
            public BuildingData BuildingData;
            public BuildingData UpgradedBuildingData;
            public IPromise<Sprite> CurrentBuildingPromise;
            public IPromise<Sprite> UpgradedBuildingPromise;
            public ILoginSettingsModel LoginSettingsModel;
            public IProfilePictureProvider ProfilePictureProvider;
            public IQuestModel QuestModel;
            public ITimerRunner TimeRunner;
            
            public BKResource PlayerResources;

            /// <summary>
            /// The current and gained values are kept as separate fields, so a button can show both
            /// the starting amount and the increase.
            /// </summary>
            public int CurrentScore;
            public int GainedScore;

            public long CurrentLandReward;
            public long GainedLandReward;
            
            public BKResource VisualPrice;
            
        }
    }
}
