/*
 * Occupy display kinds: Sign at 0 and Present at 1.
 */
namespace BoardKings.Occupy
{
    public enum OccupyType
    {
        Sign,
        Present
    }
}
