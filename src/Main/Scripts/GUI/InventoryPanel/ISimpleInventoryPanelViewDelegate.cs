/*
 * Supplies a simple inventory panel view with what it shows and takes its clicks. It gives element
 * and avatar tint sprites, each element's state (selected, new, available, tinted), theme box
 * states, avatar duplicate counts and a promise that a theme is ready. Elements are addressed by
 * type, theme index and index.
 */
using BoardKings.Inventory;
using RSG;
using UnityEngine;

namespace BoardKings.GUI.InventoryPanel
{
    public interface ISimpleInventoryPanelViewDelegate
    {
        Sprite GetElementSprite(InventoryElementType inventoryElementType, int themeIndex, int index);

        Sprite GetAvatarTintSprite(int themeIndex, int avatarIndex);

        IPromise GetThemeReadyPromise(int themeIndex);

        bool IsTinted(int themeIndex, int avatarIndex);

        bool IsSelected(InventoryElementType inventoryElementType, int themeIndex, int index);

        bool IsNew(InventoryElementType inventoryElementType, int themeIndex, int index);

        bool IsAvailable(InventoryElementType inventoryElementType, int themeIndex, int index);

        InventoryBoxStateType GetThemeBoxState(int themeIndex);

        int GetAvatarDuplicateCount(int themeIndex, int avatarIndex);

        void OnInventoryElementClick(InventoryElementType inventoryElementType, int themeIndex, int index);

        void OnUseThemeClick(int themeIndex);
    }
}
