/*
 * Names the visual effects population code can play, including a camera flash.
 */
namespace BoardKings.Population.MaxScripts
{
    public enum PopulationFxType
    {
        Confety,
        Stars,
        CameraFlash
    }
}
