/*
 * Describes a PanCamera step aimed at the LookAt world point. ShouldWait defaults to true.
 */
using UnityEngine;

namespace BoardKings.Cutscenes.Action
{
    public class PanCameraCutsceneAction : CameraCutsceneActionBase
    {
        public PanCameraCutsceneAction(Vector3 lookAt, bool shouldWait = true) : base(shouldWait)
        {
            LookAt = lookAt;
        }

        public override CameraActionType CameraActionType
            => CameraActionType.PanCamera;

        public Vector3 LookAt { get; private set; }
    }
}
