/*
 * Describes a step that places a bunny at a given position and rotation. The subsystem issues the
 * spawn and moves on straight away, without waiting on any result.
 */
using BoardKings.QuestBunnies;

namespace BoardKings.Cutscenes.Action
{
    public class SpawnBunnyCutsceneAction : BunnyCutsceneActionBase
    {
        public SpawnBunnyCutsceneAction(QuestBunnyType bunnyType, UnityEngine.Vector3 position, UnityEngine.Quaternion rotation) : base(bunnyType)
        {
            Position = position;
            Rotation = rotation;
        }

        public override BunnyActionType BunnyActionType
            => BunnyActionType.Spawn;

        public UnityEngine.Vector3 Position { get; private set; }
        public UnityEngine.Quaternion Rotation { get; private set; }
    }
}
