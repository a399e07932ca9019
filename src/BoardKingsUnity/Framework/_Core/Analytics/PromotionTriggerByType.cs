/*
 * Analytics values naming what triggered a promotion; Intro is the default.
 */
namespace BoardKings.Analytics
{
    public enum PromotionTriggerByType
    {
        Intro,
        Promotion,
        ChallengeCounter,
        NavigationButton,
        NavigationBtn
    }
}
