/*
 * The members cover opening, closing, showing, hiding, shuffling, throwing and shaking items,
 * waiting, returning the flying object and toggling the UI; values follow declaration order from
 * 0.
 */
namespace MiniGames
{
    // The functions a choose-one scenario step can call (MiniGameChooseOneManager.PlayScenarioSequence)
    public enum ActionItemFunctionChooseOneDataType
    {
        OpenSelected,
        OpenNotSelected,
        OpenAll,
        CloseSelected,
        CloseNotSelected,
        CloseAll,
        ShowAll,
        HideAll,
        Shuffle,
        Wait,
        ThrowSelected,
        ShakeItemWithHighResult,
        ReturnFlyObjectToBox,
        HideUi,
        ShowUi
    }
}
