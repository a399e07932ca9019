/*
 * Player movement animation kinds with explicit values from Normal 0 to LastMove 3.
 */
namespace BoardKings.Player.Base
{
    public enum PlayerViewMovementAnimationType
    {
        Normal = 0,
        SlowMotion1 = 1,
        SlowMotion2 = 2,
        LastMove = 3
    }
}
