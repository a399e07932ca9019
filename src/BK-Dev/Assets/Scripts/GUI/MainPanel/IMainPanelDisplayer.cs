/*
 * Drives the main panel's visibility, either whole or per part (the timer, the menu and store
 * buttons, each CurrencyDisplayType, the inventory button). It gives the inventory's world
 * position at a camera distance and returns a promise from PlayHideFriendsBadge.
 */
using BoardKings.Game.DisplayManager;
using UnityEngine;

namespace BoardKings.GUI.MainPanel
{
    public interface IMainPanelDisplayer : IDisplayer
    {
        void ShowAll();

        void HideAll();

        void SetTimerActive(bool isActive);

        void ShowHideMenuButton(bool show);

        void ShowHideStoreButton(bool show);

        void ShowHideCurrencyDisplay(CurrencyDisplayType currencyDisplay, bool show);

        Vector3 GetInventoryWorldPosition(float distnaceFromCamera);

        void DisableEnableInventoryButton(bool enable);

        void PlayInventoryButtonIndication();

        RSG.IPromise PlayHideFriendsBadge();
    }
}
