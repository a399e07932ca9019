/*
 * Sends tutorial analytics events for the current session. PostConstruct subscribes to the
 * quest-view-opened signal, takes the tutorial id from the last login response's Key, and bumps a
 * persisted session counter; Deconstruct removes the listener. Each event carries that id, the
 * counter, and the seconds since the previous event this instance sent. Building quest views
 * opened during play become events through the UI_EVENTS table.
 */
using System;
using System.Collections.Generic;
using BoardKings.Building;
using BoardKings.Game.Session;
using BoardKings.Quests;
using BoardKings.Quests.Signals;
using MideRel.SaveManger;

namespace BoardKings.Analytics
{
    public class TutorialAnalyticsEventHandler
    {
        private const string PREFS_SESSION_NUMBER = "player_session_number";

        [Inject] public IBKAnalyticsManager BKAnalyticsManager { get; private set; }
        [Inject] public QuestViewOpenedSignal QuestViewOpenedSignal { get; private set; }
        [Inject] public ISessionModel SessionModel { get; private set; }
        
        /// <summary>
        /// Only these three building types produce an event; any other type is skipped by
        /// SendUIAnalytics.
        /// </summary>
        readonly Dictionary<BuildingType, string> UI_EVENTS = new Dictionary<BuildingType, string>()
        {
            {BuildingType.Regular, "CreateBuildingArrowUp"},
            {BuildingType.Police, "CreatePoliceArrowUp"},
            {BuildingType.Airport, "CreateTrainStationArrowUp"}
        };

        string _tutorialID;
        int _sessionNumber;
        
        DateTime _tutorialDateTime = DateTime.MinValue;

        [PostConstruct]
        public void PostConstruct()
        {
            SubscribeEvents();
            LoadTutorialID();
            LoadSessionNumber();
        }

        [Deconstruct]
        public void Deconstruct()
        {
            UnsubscribeEvents();
        }

        void LoadTutorialID()
        {
            _tutorialID = SessionModel.LastLoginResponse.Key;
        }
        
        void LoadSessionNumber()
        {
            // Loads the saved counter (default 0), increments it and saves it back, so every
            // construction counts as a new session: a stored 4 becomes 5 for this instance's
            // events.
            _sessionNumber = JellySaveManager.Load(PREFS_SESSION_NUMBER, 0);
            _sessionNumber++;
            JellySaveManager.SaveInt(PREFS_SESSION_NUMBER, _sessionNumber, false);
        }

        public void SendTutorialEvent(string tutorialActionType)
        {
            var tutorialEvent = new TutorialAnalyticsEvent(_tutorialID, tutorialActionType, CalculateDuration(), _sessionNumber);
            BKAnalyticsManager.SendSessionEvent(tutorialEvent, true);
        }
        
        void SubscribeEvents()
        {
            QuestViewOpenedSignal.AddListener(SendUIAnalytics);
        }

        void UnsubscribeEvents()
        {
            QuestViewOpenedSignal.RemoveListener(SendUIAnalytics);
        }

        void SendUIAnalytics(BaseQuestView openedView)
        {
            // Only building quest views yield quest data here; any other view gives null and sends
            // nothing.
            var questData = openedView is BaseBuildingQuestView buildingQuestView ? buildingQuestView.QuestData : null;
            if (questData != null)
            {
                var buildingData = questData.BuildingTileData.BuildingData;
                // Damaged buildings and building types missing from UI_EVENTS send no event.
                if (buildingData != null && !buildingData.IsDamaged)
                {
                    if (UI_EVENTS.ContainsKey(buildingData.Type))
                    {
                        SendTutorialEvent(UI_EVENTS[buildingData.Type]);
                    }
                }
            }
        }

        float CalculateDuration()
        {
            float duration;
            // MinValue marks that no event has been sent yet, so the first event reports 0
            // seconds.
            if (_tutorialDateTime == DateTime.MinValue)
            {
                duration = 0;
            }
            else
            {                
                duration = (float)((DateTime.Now - _tutorialDateTime).TotalSeconds);
            }
                
            // Resetting on every call makes each duration the gap since the previous event: a
            // first event at 10s reports 0, and a second at 25s reports 15.
            ResetDuration();
            return duration;
        }

        void ResetDuration()
        {
            _tutorialDateTime = DateTime.Now;
        }
    }
}
