/*
 * Three train speed levels: slow, normal, fast.
 */
namespace BoardKings.TrainSystem
{
    public enum TrainSpeedType
    {
        Slow,
        Normal,
        Fast
    }
}
