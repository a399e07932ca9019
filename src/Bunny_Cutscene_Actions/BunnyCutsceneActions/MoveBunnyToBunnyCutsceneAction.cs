/*
 * Describes a step that moves one bunny up to another bunny. Distance and approach direction fall
 * back to 0.5 and Vector3.forward when passed as null. The oneJump flag picks JumpToBunny or
 * MoveToBunny once, at construction.
 */
using BoardKings.QuestBunnies;
using UnityEngine;

namespace BoardKings.Cutscenes.Action
{
    public class MoveBunnyToBunnyCutsceneAction : MoveBunnyCutsceneActionBase
    {
        private BunnyActionType _bunnyActionType;
        private readonly float DEFAULT_BUNNY_DISTANCE = 0.5f;
        private readonly Vector3 DEFAULT_APPROACH_DIRECTION = Vector3.forward;

        public MoveBunnyToBunnyCutsceneAction(QuestBunnyType actor, QuestBunnyType otherBunny, Vector3? fromDirection = null, float? bunnyDistance = null, bool oneJump = false, bool hideOnEnd = false, bool shouldWait = true, float? jumpDuration = null, Vector3? startingPoint = null) : base(actor, hideOnEnd, jumpDuration, startingPoint)
        {
            OtherBunny = otherBunny;
            ShouldWait = shouldWait;
            // Only HasValue is tested, so passing null gives the default while an explicit 0 is
            // kept as 0.
            BunnyDistance = bunnyDistance.HasValue ? bunnyDistance.Value : DEFAULT_BUNNY_DISTANCE;
            FromDirection = fromDirection.HasValue ? fromDirection.Value : DEFAULT_APPROACH_DIRECTION;
            // The action type is fixed here, and BunnyActionType only reads the stored value
            // afterwards.
            SetActionType(oneJump);
        }

        public override BunnyActionType BunnyActionType
            => _bunnyActionType;

        public QuestBunnyType OtherBunny { get; private set; }
        public float BunnyDistance { get; private set; }
        public Vector3 FromDirection { get; private set; }

        private void SetActionType(bool oneJump)
        {
            _bunnyActionType = oneJump ? BunnyActionType.JumpToBunny : BunnyActionType.MoveToBunny;
        }
    }
}
