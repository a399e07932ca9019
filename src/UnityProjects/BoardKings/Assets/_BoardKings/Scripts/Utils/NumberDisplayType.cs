namespace BoardKings.Utils
{
    /// <summary>
    /// How a number is written on screen (see StringFormattingUtils.GetNumberDisplay).
    /// </summary>
    public enum NumberDisplayType
    {
        Short
    }
}
