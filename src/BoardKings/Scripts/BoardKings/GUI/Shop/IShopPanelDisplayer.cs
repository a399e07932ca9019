/*
 * A shop panel displayer with a settable active flag.
 */
using BoardKings.Game.DisplayManager;

namespace BoardKings.GUI.Shop
{
    public interface IShopPanelDisplayer : IDisplayer
    {
        bool IsActive { get; set; }
    }
}
