/*
 * Puts camera steps under the CameraAction type so they reach one subsystem. Each subclass names
 * its specific operation through CameraActionType and sets ShouldWait.
 */
namespace BoardKings.Cutscenes.Action
{
    public abstract class CameraCutsceneActionBase : CutsceneActionBase
    {
        public CameraCutsceneActionBase(bool shouldWait)
        {
            ShouldWait = shouldWait;
        }

        public override GeneralCutsceneActionType CutsceneActionType
            => GeneralCutsceneActionType.CameraAction;

        public bool ShouldWait { get; private set; }

        public abstract CameraActionType CameraActionType { get; }
    }
}
