/*
 * Cop kinds: RegularCop at 0 and LandmarkCop at 1.
 */
namespace BoardKings.Police
{
    public enum CopType
    {
        RegularCop = 0,
        LandmarkCop = 1
    }
}
