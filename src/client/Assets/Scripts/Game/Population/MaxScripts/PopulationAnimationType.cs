/*
 * Population animation kinds with explicit values from Happy 0 to Remove 9; Default is 7, not 0.
 */
namespace BoardKings.Population.MaxScripts
{
    public enum PopulationAnimationType
    {
        Happy = 0,
        Shoot = 1,
        Idle = 2,
        FallOnRun = 3,
        PartyShootConfety = 4,
        JumpAndRotate = 5,
        Rest = 6,
        Default = 7,
        Born = 8,
        Remove = 9
    }
}
