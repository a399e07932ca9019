/*
 * Camera steps a cutscene can request: move, pan, reset or follow.
 */
namespace BoardKings.Cutscenes.Action
{
    public enum CameraActionType
    {
        MoveCamera,
        PanCamera,
        ResetCamera,
        CameraFollow
    }
}
