/*
 * The inventory panel's displayer. It gives world positions for avatars and the theme snapping
 * centre, and it opens themes, shows them and hides the panel. It also refreshes its contents and
 * plays the animation for a completed dice set. Showing, hiding and the set animation return RSG
 * promises, so callers can chain steps after each one finishes.
 */
using UnityEngine;
using RSG;
using BoardKings.Shop;

namespace BoardKings.GUI.InventoryPanel
{
    public interface IInventoryDisplayer : global::BoardKings.Game.DisplayManager.IDisplayer
    {
        Vector3 GetInventoryAvatarWorldPosition(int avatarId, float distanceFromCamera);
        Vector3 GetThemeSnappingCenter();
        /// <summary>
        /// showThemeBox defaults to true, so the theme box is shown unless the caller passes false.
        /// </summary>
        IPromise ShowOnTheme(OpenInventorySourceType openInventorySourceType, int themeId, bool isIntercatable, bool withLogo, bool showThemeBox = true);
        void OpenNewTheme(int themeId);
        /// <summary>
        /// userInitiatedHide defaults to true, so a caller hiding the panel from code must pass
        /// false on purpose.
        /// </summary>
        IPromise Hide(bool userInitiatedHide = true);
        void RefreshInventory();
        IPromise ShowInventoryCompleteSetAnimation(int diceId);
    }
}
