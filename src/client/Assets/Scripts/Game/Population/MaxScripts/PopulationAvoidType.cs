/*
 * Avoid sources with explicit values: Dice 0, MinglePlayer 1 and PoliceCar 2.
 */
namespace BoardKings.Population.MaxScripts
{
    public enum PopulationAvoidType
    {
        Dice = 0,
        MinglePlayer = 1,
        PoliceCar = 2
    }
}
