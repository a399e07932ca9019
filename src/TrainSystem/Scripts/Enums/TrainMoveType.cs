/*
 * How a train's speed changes over a move, with four profiles.
 */
namespace BoardKings.TrainSystem
{
    public enum TrainMoveType
    {
        Constant,
        Accelerate,
        Deccelerate,
        AccelerateDecellerate
    }
}
