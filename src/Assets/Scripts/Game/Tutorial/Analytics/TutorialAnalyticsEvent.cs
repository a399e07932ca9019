/*
 * Tutorial analytics event: the base is given the name "Tutorial", and the constructor copies its
 * four arguments into public fields for the tutorial id, action type, duration and session number.
 */
using BoardKings.Analytics.Events;

namespace BoardKings.Analytics
{
    public class TutorialAnalyticsEvent : BaseBKAnalyticsSessionEvent
    {
        public string TutorialID;
        public string TutorialActionType;
        public float TutorialDuration;
        public int TutorialSessionNumber;

        public TutorialAnalyticsEvent(string tutorialID, string tutorialActionType, float tutorialDuration, int tutorialSessionNumber) : base("Tutorial")
        {
            this.TutorialID = tutorialID;
            this.TutorialActionType = tutorialActionType;
            this.TutorialDuration = tutorialDuration;
            this.TutorialSessionNumber = tutorialSessionNumber;
        }
    }
}
