/*
 * Describes a camera step that follows a target for FollowDuration. The target is either a scene
 * Transform or a quest bunny, and each constructor sets only its own target, leaving the other
 * null.
 */
using BoardKings.QuestBunnies;
using UnityEngine;

namespace BoardKings.Cutscenes.Action
{
    public class CameraFollowCutsceneAction : CameraCutsceneActionBase
    {
        public CameraFollowCutsceneAction(Transform objectToFollow, float followDuration = 1, bool shouldWait = true) : base(shouldWait)
        {
            ObjectToFollow = objectToFollow;
            FollowDuration = followDuration;
        }

        public CameraFollowCutsceneAction(QuestBunnyType bunnyType, float followDuration = 1, bool shouldWait = true) : base(shouldWait)
        {
            BunnyToFollow = bunnyType;
            FollowDuration = followDuration;
        }

        public override CameraActionType CameraActionType
            => CameraActionType.CameraFollow;

        public Transform ObjectToFollow { get; private set; }
        /// <summary>
        /// This is nullable so a handler can tell whether a bunny target was given. It stays null
        /// when the Transform constructor is used.
        /// </summary>
        public QuestBunnyType? BunnyToFollow { get; private set; }
        public float FollowDuration { get; private set; }
    }
}
