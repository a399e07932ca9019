/*
 * Describes a ResetCamera step. Immediate defaults to false and is stored as given for the camera
 * subsystem to read.
 */
namespace BoardKings.Cutscenes.Action
{
    public class ResetCameraCutsceneAction : CameraCutsceneActionBase
    {
        public ResetCameraCutsceneAction(bool immediate = false, bool shouldWait = true) : base(shouldWait)
        {
            Immediate = immediate;
        }

        public override CameraActionType CameraActionType
            => CameraActionType.ResetCamera;

        public bool Immediate { get; private set; }
    }
}
