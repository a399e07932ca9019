/*
 * Plain holder of two integers, ThemeIndex and Index, with no behaviour.
 */
namespace BoardKings.GUI.InventoryPanel
{
    public class InventorySelectionData
    {
        public int ThemeIndex;
        public int Index;
    }
}
