/*
 * Mayor mission states, from Disabled at 0 through three buy options to Done at 4.
 */
namespace BoardKings.MissionPanel.Mayor
{
    public enum MayorMissionState
    {
        Disabled,
        BuyWithGems,
        BuyWithCoins,
        BuyWithGemFiller,
        Done,
    }
}
