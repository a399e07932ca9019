namespace MiniGames
{
    // The functions a main or timer scenario step can call (ToolMiniGameManager.PlayScenarioSequence)
    public enum ActionItemFunctionType
    {
        ApplyDamage,
        Reset,
        UpdateProgress,
        UpdateTimer,
        DecreaseProgression,
        Wait,
        SwitchLowHighObject,
        HideUi,
        ShowUi,
        SetAnimatorParameter
    }
}
