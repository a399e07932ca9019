/*
 * Kinds of inventory element, avatars and dice, marked serializable for Unity.
 */
using BoardKings.Board;

namespace BoardKings.GUI.InventoryPanel
{
    [System.Serializable]
    public enum InventoryElementType
    {
        Avatar,
        Dice,
    }
}
