/*
 * Wraps a MoveCameraData, stored as given, in a camera step of type MoveCamera. ShouldWait
 * defaults to true unless the caller passes false.
 */
using BoardKings.GameCamera.Data;

namespace BoardKings.Cutscenes.Action
{
    public class MoveCameraCutsceneAction : CameraCutsceneActionBase
    {
        public MoveCameraCutsceneAction(MoveCameraData moveCameraData, bool shouldWait = true) : base(shouldWait)
        {
            MoveCameraData = moveCameraData;
        }

        public override CameraActionType CameraActionType
            => CameraActionType.MoveCamera;

        public MoveCameraData MoveCameraData { get; private set; }
    }
}
