namespace BoardKings.Utils
{
    /// <summary>
    /// Numeric scale of a number, in ascending order.
    /// </summary>
    public enum NumberDescriptionType
    {
        None,
        Thousand,
        Million,
        Billion,
        Trillion,
        QuadDrillion,
    }
}
