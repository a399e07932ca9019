/*
 * The kinds of overlay that IOverlayManager.Show can be asked for.
 */
namespace BoardKings.GUI.Overlay
{
    public enum OverlayType
    {
        None,
        Transparent,
        Opaque,
        Invisible
    }
}
