/*
 * Tutorial analytics events from TutorialStart to TutorialEnd; TutorialStart is the default value.
 */
namespace BoardKings.Analytics
{
    public enum TutorialEventType
    {
        TutorialStart,
        TutorialChooseAvatar,
        TutorialAvatarChosen,
        TutorialFirstQuestAvailable,
        TutorialFirstVisitorLeft,
        TutorialEnd
    }
}
