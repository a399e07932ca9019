/*
 * Tutorial event fixed to the TutorialAvatarChosen action, adding the chosen avatar id.
 */
namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventTutorialAvatarChosen : BKAnalyticsEventTutorial
    {
        public int AvatarId;

        public BKAnalyticsEventTutorialAvatarChosen(int avatarId) : base(TutorialEventType.TutorialAvatarChosen) 
        {
            this.AvatarId = avatarId;
        }
    }
}
