namespace BoardKings.LayoutGame
{
    // The shape of a layout mini game's hit indicator
    public enum IndicatorType
    {
        Line,
        Curved,
        Circle
    }
}
