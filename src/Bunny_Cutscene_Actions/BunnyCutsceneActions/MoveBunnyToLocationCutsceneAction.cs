/*
 * Describes a step that moves a bunny to a fixed location and rotation, either by walking or in a
 * single jump. The subsystem passes JumpDuration to the displayer only for the jump form.
 */
using BoardKings.QuestBunnies;
using UnityEngine;

namespace BoardKings.Cutscenes.Action
{
    public class MoveBunnyToLocationCutsceneAction : MoveBunnyCutsceneActionBase
    {
        private BunnyActionType _bunnyActionType;

        public MoveBunnyToLocationCutsceneAction(QuestBunnyType actor, Vector3 location, Quaternion rotation, bool oneJump = false, bool hideOnEnd = false, bool shouldWait = true, float? jumpDuration = null, Vector3? startingPoint = null) : base(actor, hideOnEnd, jumpDuration, startingPoint)
        {
            Location = location;
            Rotation = rotation;
            ShouldWait = shouldWait;
            // oneJump true gives JumpToPosition and false gives MoveToPosition. Both values are
            // routed to the same subsystem handler.
            SetActionType(oneJump);
        }

        public override BunnyActionType BunnyActionType
            => _bunnyActionType;

        public Vector3 Location { get; private set; }
        public Quaternion Rotation { get; private set; }

        private void SetActionType(bool oneJump)
        {
            _bunnyActionType = oneJump ? BunnyActionType.JumpToPosition : BunnyActionType.MoveToPosition;
        }
    }
}
