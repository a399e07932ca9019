/*
 * Describes a step that halts a bunny's movement. It carries only the actor, and the subsystem
 * handles it without waiting.
 */
using BoardKings.QuestBunnies;

namespace BoardKings.Cutscenes.Action
{
    public class StopBunnyMovementCutsceneAction : BunnyCutsceneActionBase
    {
        public StopBunnyMovementCutsceneAction(QuestBunnyType bunnyType) : base(bunnyType)
        {
        }

        public override BunnyActionType BunnyActionType
            => BunnyActionType.StopMovement;
    }
}
