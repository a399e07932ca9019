namespace BoardKings.PopulationMoral
{
    /// <summary>
    /// Enum for different populations moral types
    /// </summary>
    public enum PopulationMoralType
    {
        Satisfied,
        Apathetic,
        Worried,
        Upset,
        Angry,
        Overjoyed
    }
}
