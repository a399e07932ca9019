/*
 * Emotion kinds with explicit values from Default 0 to Danger 3.
 */
namespace BoardKings.Population.MaxScripts
{
    public enum PopulationEmotionType
    {
        Default = 0,
        Scare = 1,
        Inlove = 2,
        Danger = 3
    }
}
