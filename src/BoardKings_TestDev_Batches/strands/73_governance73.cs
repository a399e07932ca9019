using LorvaTro.Extensions;
using BoardKings.GUI.Inventory;
using BoardKings.Board;
using BoardKings.GUI.UI.Instances;
using PolyAndCode.UI;

namespace BoardKings.GUI.InventoryPanel
{
    [System.Serializable]
    public enum InventoryElementType
    {
        Avatar,
        Dice,
    }
}
