namespace BoardKings.PopulationMoral
{
    /// <summary>
    /// Enum for the extra motion moods of the population (none is named by the code yet)
    /// </summary>
    public enum PopulationMoralExtraMotionType
    {
    }
}
