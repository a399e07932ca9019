/*
 * Names the two screens a scroll content can show.
 */
namespace BoardKings.Utils.Animation
{
    public enum ScrollContentScreenType
    {
        ScreenOne,
        ScreenTwo,
    }
}
