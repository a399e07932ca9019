namespace MiniGames
{
    public enum ActionItemType
    {
        Animation,
        Function,

        // names the older copies of the scenario players use for an animation trigger step
        Aniamtion = Animation,
        Anim = Animation,
        Trigger = Animation
    }
}
