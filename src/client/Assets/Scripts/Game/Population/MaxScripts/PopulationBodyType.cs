/*
 * Body variants: Black is pinned to 0, and White follows implicitly as 1.
 */
namespace BoardKings.Population.MaxScripts
{
    public enum PopulationBodyType
    {
        Black = 0,
        White
    }
    
}
