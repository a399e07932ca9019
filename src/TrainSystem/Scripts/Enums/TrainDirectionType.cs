/*
 * The way a train faces or moves: Front or Back.
 */
namespace BoardKings.TrainSystem
{
    public enum TrainDirectionType
    {
        Front,
        Back
    }
}
