/*
 * Mission quest service contract, extending IMissionVisualProgressUpdator. It exposes active and
 * help-shown flags, a timer tick event, the current wheel configuration and the platformer view
 * model. It hands out a promise for the next spin result, offers AcknowledgeMissionPromise, and
 * sends start and end analytics events.
 */
using System;
using BoardKings.Analytics;
using BoardKings.Platformer;
using RSG;

namespace BoardKings.MissonQuest.Service
{
    public interface IMissionQuestService : IMissionVisualProgressUpdator
    {
        bool IsMissionActive { get; }
        
        bool MissionQuestHelpAlreadyShown { get; set; }
        
        event Action MissionTimerTicked;
        
        MissionWheelConfig CurrentWheelConfiguration { get; }
        
        PlatformerViewModel PlatformerViewModel { get; }

        IPromise GetNextSpinResultPromise();
        void AcknowledgeMissionPromise();
        
        void SendMissionStartAnalyticsEvent(MissionQuestSourceType triggeredBy);
        void SendMissionEndAnalyticsEvent();
    }
}
