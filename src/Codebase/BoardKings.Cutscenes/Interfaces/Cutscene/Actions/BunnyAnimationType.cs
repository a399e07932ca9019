/*
 * Two bunny animation choices for cutscenes: idle and talk.
 */
namespace BoardKings.Cutscenes.Action
{
    public enum BunnyAnimationType
    {
        Idle,
        Talk
    }
}
