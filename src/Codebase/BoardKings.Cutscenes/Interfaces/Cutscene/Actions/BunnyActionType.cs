/*
 * Bunny steps a cutscene can request: spawn, stop, move or jump to a point or to another bunny,
 * visibility, talk and animate.
 */
using System;

namespace BoardKings.Cutscenes.Action
{
    public enum BunnyActionType
    {
        Spawn,
        StopMovement,
        MoveToPosition,
        JumpToPosition,
        MoveToBunny,
        JumpToBunny,
        ToggleVisibility,
        Talk,
        Animate
    }
}
