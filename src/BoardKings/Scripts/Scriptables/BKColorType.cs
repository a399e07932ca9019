namespace BoardKings.Scriptables
{
    /// <summary>
    /// Types of colors defined in the BKColors.asset file.
    /// </summary>
    public enum BKColorType
    {
        NotEnoughRss,
        RegularQuestColor,
        ModifiedQuestColor,
        QuickExpansionQuestColor
    }
}
