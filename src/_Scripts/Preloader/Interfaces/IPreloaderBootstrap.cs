/*
 * Gives preloader code access to its canvas screen manager.
 */
using Utils.GUI;

namespace BoardKings.Preloader
{
    public interface IPreloaderBootstrap
    {
        CanvasScreenManager CanvasScreen { get; }
    }
}
