/*
 * A train's current mode: Idle, Move or Loop.
 */
namespace BoardKings.TrainSystem
{
    public enum TrainModeType
    {
        Idle,
        Move,
        Loop
    }
}
