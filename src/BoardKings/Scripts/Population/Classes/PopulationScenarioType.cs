/*
 * Lists the scenario kinds population scripts can run, from basic behavior to fleeing, gatherings,
 * parties, queues and revenge.
 */
namespace BoardKings.Population.MaxScripts
{
    public enum PopulationScenarioType
    {
        Basic,
        ScenarioRunAwayFromPoint,
        RunAwayFromTransform,
        Gather,
        Party,
        TaskFollowTransformForTime,
        StandInLine,
        ScenarioBuildingUpgrade,
        Revenge
    }
}
