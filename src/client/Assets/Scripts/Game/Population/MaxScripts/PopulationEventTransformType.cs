/*
 * Population event transform kinds: PlayerLogIn at 0 and ChangeIdol at 1.
 */
namespace BoardKings.Population.MaxScripts
{
    public enum PopulationEventTransformType
    {
        PlayerLogIn = 0,
        ChangeIdol = 1
    }
}
