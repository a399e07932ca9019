/*
 * Chooses which main-panel counter or bar ShowHideCurrencyDisplay shows or hides.
 */
namespace BoardKings.GUI.MainPanel
{
    public enum CurrencyDisplayType
    {
        Carrots,
        Cash,
        Diamonds,
        Score,
        FakeBankroll,
        ProgressBar,
        TutorialBunnies
    }
}
