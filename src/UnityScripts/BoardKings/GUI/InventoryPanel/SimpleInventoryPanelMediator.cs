/*
 * Runs the inventory panel, where the player picks an avatar, a dice and a board theme, and
 * commits those picks when the panel closes. It registers itself with the display manager as the
 * inventory displayer and serves the view's per-item queries (sprite, selected, new, available,
 * box state) by mapping a (theme index, item index) path to ids through the inventory data. Each
 * show copies the model's current avatar, dice and theme into a pending selection; element clicks
 * and theme-use clicks change only that pending state. Tapping the back panel compares the pending
 * state with the model, sends only the changed parts through ChangeAppearence, then hides and
 * reports analytics.
 */
using BoardKings.Analytics;
using BoardKings.Analytics.Events;
using BoardKings.Audio.SFX;
using BoardKings.Avatars;
using BoardKings.Back;
using BoardKings.Game.DisplayManager;
using BoardKings.Game.FeatureFlags;
using BoardKings.GameCamera;
using BoardKings.GUI.InventoryPanel.Signals;
using BoardKings.GUI.LevelUp.Signals;
using BoardKings.GUI.Overlay;
using BoardKings.GUI.Popup;
using BoardKings.GUI.Popup.Signals;
using BoardKings.GUI.Signals;
using BoardKings.Gatcha;
using BoardKings.Inventory;
using BoardKings.Inventory.Signals;
using BoardKings.Player;
using BoardKings.Themes;
using BoardKings.Themes.ContentData;
using BoardKings.Themes.Signals;
using BoardKings.Utils.DelayDispatch;
using BoardKings.Utils.StrangeIOC;
using MideRel.Extensions;
using MideRel.Logs;
using RSG;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace BoardKings.GUI.InventoryPanel
{
    public class SimpleInventoryPanelMediator : BaseMediator<SimpleInventoryPanelView>, IInventoryDisplayer, ISimpleInventoryPanelViewDelegate
    {
        #region -- properties --

        /// <summary>
        /// Pending board theme id; it starts as the model's theme on each show and changes on
        /// OnUseThemeClick until the panel commits it on close.
        /// </summary>
        private int _currentSelectedThemeId;

        /// <summary>
        /// Set only once the show animation finishes, and read again on hide, so the open and close
        /// analytics events carry the same source.
        /// </summary>
        private OpenInventorySourceType _triggeredBy;
        /// <summary>
        /// Pending (theme index, item index) pick for each element type, filled for every enum
        /// value in OnRegister so lookups by any type find an entry.
        /// </summary>
        private readonly Dictionary<InventoryElementType, InventorySelectionData> _inventoryElementsSelectionData = new Dictionary<InventoryElementType, InventorySelectionData>();

        [Inject]
        public IInventoryModel InventoryModel { get; private set; }

        [Inject]
        public ISFXManager SFXManager { get; private set; }

        [Inject]
        public IVendingMachineModel VendingMachineModel { get; private set; }

        [Inject]
        public IAvatarsResourceProvider AvatarsResourceProvider { get; private set; }

        [Inject]
        public IThemeAssetsLoader ThemeAssetsLoader { get; private set; }

        [Inject]
        public IThemeAssetsProvider ThemeAssetsProvider { get; private set; }

        [Inject]
        public IOverlayManager OverlayManager { get; private set; }

        [Inject]
        public IDisplayManager DisplayManager { get; private set; }

        [Inject]
        public IDelayedDispatcher DelayedDispatcher { get; private set; }

        [Inject]
        public IFeatureFlagsModel FeatureFlagsModel { get; private set; }

        [Inject]
        public IBackManager BackManager { get; private set; }

        [Inject]
        public IRootCameraController RootCameraController { get; private set; }

        [Inject]
        public IInventoryNewCollectedModel InventoryNewCollectedModel { get; private set; }

        [Inject]
        public IBKAnalyticsManager BKAnalyticsManager { get; private set; }
        #endregion

        #region -- Functions --

        [PostConstruct]
        public void Initialize()
        {
            // Makes this mediator reachable by code that asks the display manager for an
            // IInventoryDisplayer rather than holding the view.
            DisplayManager.RegisterDisplayer<IInventoryDisplayer>(this);
        }

        public override void OnRegister()
        {
            base.OnRegister();
            MediatedView.BindViewToDelegate(this);

            var inventoryTypes = Enum.GetValues(typeof(InventoryElementType)).Cast<InventoryElementType>();

            foreach (var inventoryElementType in inventoryTypes)
            {
                _inventoryElementsSelectionData[inventoryElementType] = new InventorySelectionData();
            }

            // Input stays off until ShowOnTheme turns it on, so taps before the first show are
            // ignored.
            MediatedView.InteractionDisabled = true;
            // One-shot listener; OnRemove detaches it in case the data never became ready while
            // this mediator lived.
            InventoryModel.InventoryDataReadySignal.AddOnce(OnInventoryDataReady);
            this.AddListener<OpenInventoryPanelSignal, OpenInventorySourceType>(Show);
            this.AddListener<LevelUpAnimationStartedSignal>(OnLevelUpAnimationStarted);
            this.AddListener<NextThemeToUnlockScoreChangedSignal, int?>(OnThemeToUnlockScoreChange);
        }

        /// <summary>
        /// Bound only while the panel is shown (added in ShowOnTheme, removed in
        /// UpdateAppearenceAndHide); a tap while interaction is disabled does nothing.
        /// </summary>
        private void OnBackPanelTapped(Vector2 unused)
        {
            if (MediatedView.InteractionDisabled)
                return;

            UpdateAppearenceAndHide();
        }

        private void OnInventoryDataReady()
        {
            // The view is sized to the full theme count first; the box assets for each theme then
            // arrive later and in any order, as each theme's assets become ready.
            MediatedView.Initialize(InventoryModel.InventoryData.AllThemes.Length, SFXManager);

            InventoryModel.InventoryData.AllThemes.ForEach(themeData =>
            {
                ThemeAssetsProvider.GetThemeReadyPromise(themeData.ThemeId)
                .Then(() =>
                {
                    // The slot is found from the theme's sorting index, not from the loop
                    // position, so a box lands in the right place whatever order the promises
                    // resolve in.
                    int themeOrder = InventoryModel.InventoryData.GetThemeSortingIndex(themeData.ThemeId);
                    MediatedView.PopulateBoxAssetsToController(themeOrder, ThemeAssetsLoader.LoadInventoryBox(themeData.ThemeId));
                });
            });
        }

        private void OnThemeToUnlockScoreChange(int? score)
        {
            MediatedView.SetNextThemeToUnlockState(score);
        }

        private void UpdateAppearenceAndHide()
        {
            // Detaches first so a second tap during the async commit can't start a second commit.
            this.GetSignal<BackPanelViewClickSignal>().RemoveListener(OnBackPanelTapped);

            MediatedView.InteractionDisabled = true;
            // The avatar and the dice ids are worked out from the pending index paths; the theme
            // is already held as an id.
            var newAvatar = GetAvatar(_inventoryElementsSelectionData[InventoryElementType.Avatar].ThemeIndex, _inventoryElementsSelectionData[InventoryElementType.Avatar].Index);
            var newAvatarId = newAvatar.AvatarId;

            var newDiceThemeId = _inventoryElementsSelectionData[InventoryElementType.Dice].ThemeIndex;
            var newDiceIndexInThemeId = _inventoryElementsSelectionData[InventoryElementType.Dice].Index;
            var newDiceId = InventoryModel.InventoryData.GetDiceFromIndexPath(newDiceThemeId, newDiceIndexInThemeId);

            var newAvatarIdSetNeeded = newAvatarId != InventoryModel.SelectedAvatarId;
            var newDiceIdSetNeeded = newDiceId != InventoryModel.SelectedDiceId;
            var newThemeIdSetNeeded = _currentSelectedThemeId != InventoryModel.SelectedThemeId;
            // For example, if only the avatar changed, the data below has AvatarId set and DiceId
            // and BoardThemeId null; if nothing changed, the panel just hides with no model call.
            var updateNeeded = newAvatarIdSetNeeded || newDiceIdSetNeeded || newThemeIdSetNeeded;
            if (!updateNeeded)
            {
                Hide();
                return;
            }

            string overlayToken = null;
            // A transparent overlay blocks input while the appearance change is in flight.
            OverlayManager.Show(OverlayType.Transparent, out overlayToken);

            var changeAppearenceData = new ChangeAppearanceData
            {
                AvatarId = newAvatarIdSetNeeded ? newAvatarId : (int?)null,
                DiceId = newDiceIdSetNeeded ? newDiceId : (int?)null,
                BoardThemeId = newThemeIdSetNeeded ? _currentSelectedThemeId : (int?)null,
            };

            // Finally runs whether the change resolves or rejects, so the overlay is removed and
            // the panel closes in both cases.
            InventoryModel.ChangeAppearence(changeAppearenceData, ChangeAppearanceSourceType.Inventory).Finally(() =>
            {
                if (overlayToken != null)
                    OverlayManager.Hide(overlayToken);
                Hide();
            });
        }

        private void Show(OpenInventorySourceType openInventorySourceType)
        {
            // The open sound plays before the gate, so it also plays when the coming-soon popup is
            // shown instead.
            SFXManager.Play("OpenPopup");
            // The inventory opens only when the vending machine flag is on and gatcha is unlocked;
            // otherwise a critical coming-soon popup takes its place.
            if (!FeatureFlagsModel.VendingMachine || !VendingMachineModel.IsGatchaUnlocked)
            {
                this.GetSignal<ShowPopupSignal>().Dispatch(new ShowPopupData(PopupType.GatchaComingSoon, null, PopupPriorityType.Critical));
                return;
            }

            ShowOnTheme(openInventorySourceType, InventoryModel.SelectedThemeId, true, true);
        }

        /// <summary>
        /// Opens on the box of the given theme and returns the view's show promise. A
        /// non-interactive open keeps input off and passes that to the view too. With showThemeBox
        /// false, the box at the theme's slot is hidden right after the show starts.
        /// </summary>
        public IPromise ShowOnTheme(OpenInventorySourceType openInventorySourceType, int themeId, bool isInterctable, bool withLogo, bool showThemeBox = true)
        {
            // Overwrites the pending selection with the model's current picks, so an open never
            // starts from an earlier session's leftover state.
            ApplyInventorySelectionData();
            var themeSortingIndex = InventoryModel.InventoryData.GetThemeSortingIndex(themeId);
            MediatedView.ActiveBoxIndex = themeSortingIndex;

            MediatedView.InteractionDisabled = !isInterctable;
            this.GetSignal<BackPanelViewClickSignal>().AddListener(OnBackPanelTapped);
            var promise = MediatedView.Show(withLogo, isInterctable).Finally(() =>
            {
                _triggeredBy = openInventorySourceType;

                // Opens caused by CompleteSet or ThemeSelect send no open event; Hide applies the
                // same rule to the close event.
                if (_triggeredBy != OpenInventorySourceType.CompleteSet && _triggeredBy != OpenInventorySourceType.ThemeSelect)
                {
                    BKAnalyticsManager.SendSessionEvent(new BKAnalyticsEventInventoryOpen(_triggeredBy));
                }
                // The back handler calls Hide directly, so closing through back skips the
                // appearance comparison and commit that the back-panel tap runs.
                BackManager.RegisterBack(MediatedView, () => { Hide(); }, true);
            });

            if (!showThemeBox)
                MediatedView.HideThemeBox(themeSortingIndex);

            return promise;
        }

        public void OpenNewTheme(int themeId)
        {
            MediatedView.OpenNewTheme(InventoryModel.InventoryData.GetThemeSortingIndex(themeId));
        }

        /// <summary>
        /// Hiding a panel that isn't visible returns a rejected promise and changes nothing.
        /// userInitiatedHide false keeps the new-item markers; true clears them all before the hide
        /// animation.
        /// </summary>
        public IPromise Hide(bool userInitiatedHide = true)
        {
            if (!MediatedView.IsVisible)
            {
                return Promise.Rejected(new Exception("Trying to hide inventory when its not visible!"));
            }

            if (userInitiatedHide)
            {
                InventoryNewCollectedModel.ResetAllItems();
            }

            return MediatedView.Hide().Finally(() =>
            {
                // Runs after the hide animation whether it resolves or rejects, so listeners
                // always learn that the panel has gone and the back handler is always released.
                this.GetSignal<InventoryDidDisappearSignal>().Dispatch();

                if (_triggeredBy != OpenInventorySourceType.CompleteSet && _triggeredBy != OpenInventorySourceType.ThemeSelect)
                {
                    BKAnalyticsManager.SendSessionEvent(new BKAnalyticsEventInventoryClose(_triggeredBy));
                }

                BackManager.UnregisterBack(MediatedView);
            });
        }

        public IPromise ShowInventoryCompleteSetAnimation(int diceId)
        {
            // Passes only whether the dice sits first in sorting order.
            return MediatedView.ShowInventoryCompleteSetAnimation(InventoryModel.InventoryData.GetDiceSortingIndex(diceId) == 0);
        }

        private void ApplyInventorySelectionData()
        {
            var inventoryData = InventoryModel.InventoryData;

            var selectedAvatarId = InventoryModel.SelectedAvatarId;
            // Each pick is turned into the (theme sorting index, item sorting index) path the view
            // uses, through the theme that owns the item.
            var selectedAvatarIndex = inventoryData.GetAvatarSortingIndex(selectedAvatarId);
            var selectedAvatarTheme = inventoryData.GetAvatarTheme(selectedAvatarId);
            var selectedAvatarThemeIndex = inventoryData.GetThemeSortingIndex(selectedAvatarTheme.ThemeId);
            _inventoryElementsSelectionData[InventoryElementType.Avatar].Index = selectedAvatarIndex;
            _inventoryElementsSelectionData[InventoryElementType.Avatar].ThemeIndex = selectedAvatarThemeIndex;

            var selectedDiceId = InventoryModel.SelectedDiceId;
            var selectedDiceIndex = inventoryData.GetDiceSortingIndex(selectedDiceId);
            var selectedDiceTheme = inventoryData.GetDiceTheme(selectedDiceId);
            var selectedDiceThemeIndex = inventoryData.GetThemeSortingIndex(selectedDiceTheme.ThemeId);
            _inventoryElementsSelectionData[InventoryElementType.Dice].Index = selectedDiceIndex;
            _inventoryElementsSelectionData[InventoryElementType.Dice].ThemeIndex = selectedDiceThemeIndex;

            _currentSelectedThemeId = InventoryModel.SelectedThemeId;

            SFXManager.Play("ClosePopup");
        }

        private void OnLevelUpAnimationStarted()
        {
            // The return value is ignored, so if the panel is already hidden the rejected promise
            // has no effect.
            Hide();
        }

        #endregion

        #region -- IInventoryDisplayer --

        /// <summary>
        /// Avatars and dice use different loaders; any other element type logs at exception level
        /// and returns null.
        /// </summary>
        public Sprite GetElementSprite(InventoryElementType inventoryElementType, int themeIndex, int index)
        {
            switch (inventoryElementType)
            {
                case InventoryElementType.Avatar:
                    return GetAvatarSprite(themeIndex, index);
                case InventoryElementType.Dice:
                    var dieId = InventoryModel.InventoryData.GetDiceFromIndexPath(themeIndex, index);
                    return ThemeAssetsLoader.LoadFlatDice(dieId);
                default:
                    JellyLogger.Log("InventoryElementType GetSprite not implemented " + inventoryElementType, LogLevelType.Exception);
                    return null;
            }
        }

        public Sprite GetAvatarSprite(int themeIndex, int avatarIndex)
        {
            int avatarId = InventoryModel.InventoryData.GetAvatarFromIndexPath(themeIndex, avatarIndex);
            return AvatarsResourceProvider.GetAvatarSprite(avatarId);
        }

        public Sprite GetAvatarTintSprite(int themeIndex, int avatarIndex)
        {
            // Untinted avatars get no tint sprite, so callers must handle null.
            if (!IsTinted(themeIndex, avatarIndex))
            {
                return null;
            }

            var avatarType = GetAvatar(themeIndex, avatarIndex).AvatarType;
            return ThemeAssetsLoader.LoadAvatarTintBackground(avatarType);
        }

        /// <summary>
        /// themeIndex is a sorting order, turned into a theme id before asking for asset readiness.
        /// </summary>
        public IPromise GetThemeReadyPromise(int themeIndex)
        {
            int themeId = InventoryModel.InventoryData.GetThemeByOrder(themeIndex).ThemeId;
            return ThemeAssetsProvider.GetThemeReadyPromise(themeId);
        }


        public bool IsTinted(int themeIndex, int avatarIndex)
        {
            // Any non-zero avatar type counts as tinted.
            var avatarType = GetAvatar(themeIndex, avatarIndex).AvatarType;
            return avatarType != 0;
        }

        public bool IsSelected(InventoryElementType inventoryElementType, int themeIndex, int index)
        {
            // True only when both the theme index and the item index match the pending pick for
            // that element type.
            return _inventoryElementsSelectionData[inventoryElementType].Index == index && _inventoryElementsSelectionData[inventoryElementType].ThemeIndex == themeIndex;
        }

        public bool IsNew(InventoryElementType inventoryElementType, int themeIndex, int index)
        {
            // Any type other than Avatar is looked up as dice.
            var id = inventoryElementType == InventoryElementType.Avatar ? InventoryModel.InventoryData.GetAvatarFromIndexPath(themeIndex, index) : InventoryModel.InventoryData.GetDiceFromIndexPath(themeIndex, index);
            return inventoryElementType == InventoryElementType.Avatar ? InventoryNewCollectedModel.IsAvatarNew(id) : InventoryNewCollectedModel.IsDiceNew(id);
        }

        public InventoryBoxStateType GetThemeBoxState(int themeIndex)
        {
            int themeId = InventoryModel.InventoryData.GetThemeByOrder(themeIndex).ThemeId;
            // Used outranks Unlocked: the theme in use is also unlocked, but it reports Used.
            if (InventoryModel.SelectedThemeId == themeId)
                return InventoryBoxStateType.Used;

            if (InventoryModel.InventoryData.UnlockedThemeIds.Contains(themeId))
                return InventoryBoxStateType.Unlocked;

            return InventoryBoxStateType.Locked;
        }

        public void OnInventoryElementClick(InventoryElementType inventoryElementType, int themeIndex, int index)
        {
            // Locked or uncollected items, and element types with no availability rule, ignore
            // clicks with no sound.
            if (!IsAvailable(inventoryElementType, themeIndex, index))
            {
                return;
            }
            SFXManager.Play("TapClick");
            // The indices are stored as bytes.
            _inventoryElementsSelectionData[inventoryElementType].ThemeIndex = (byte)themeIndex;
            _inventoryElementsSelectionData[inventoryElementType].Index = (byte)index;
            // Redraws so the view's IsSelected queries move the highlight to the new pick; nothing
            // is committed until the panel closes.
            MediatedView.RefreshAvatars();
        }


        public void OnUseThemeClick(int themeIndex)
        {
            SFXManager.Play("TapClick");
            // Only records the pending theme; UpdateAppearenceAndHide commits it if it differs
            // from the model's.
            _currentSelectedThemeId = InventoryModel.InventoryData.GetThemeByOrder(themeIndex).ThemeId;
        }

        public bool IsAvailable(InventoryElementType inventoryElementType, int themeIndex, int index)
        {
            switch (inventoryElementType)
            {
                case InventoryElementType.Avatar:
                    return IsAvatarAvailable(themeIndex, index);
                case InventoryElementType.Dice:
                    return IsDiceAvailable(themeIndex, index);
                default:
                    return false;
            }
        }

        private bool IsAvatarAvailable(int themeIndex, int index)
        {
            // An avatar counts as available once collected at least once.
            return GetAvatar(themeIndex, index).TimesCollected > 0;
        }

        private bool IsDiceAvailable(int themeIndex, int diceIndex)
        {
            var diceId = InventoryModel.InventoryData.GetDiceFromIndexPath(themeIndex, diceIndex);
            // A dice counts as available when its id is in the unlocked dice list.
            var unlockedDice = InventoryModel.InventoryData.GetUnlockedDieIds();
            return unlockedDice.Contains(diceId);
        }

        public int GetAvatarDuplicateCount(int themeIndex, int avatarIndex)
        {
            return GetAvatar(themeIndex, avatarIndex).TimesCollected;
        }

        private AvatarData GetAvatar(int themeIndex, int avatarIndex)
        {
            var avatarId = InventoryModel.InventoryData.GetAvatarFromIndexPath(themeIndex, avatarIndex);
            return InventoryModel.InventoryData.GetAvatarById(avatarId);
        }

        public Vector3 GetInventoryAvatarWorldPosition(int avatarId, float distanceFromCamera)
        {
            // The avatar's sorting index is the tile the view converts to a world position through
            // the root camera.
            var tile = InventoryModel.InventoryData.GetAvatarSortingIndex(avatarId);
            return MediatedView.GetInventoryAvatarWorldPosition(RootCameraController, tile, distanceFromCamera);
        }

        public void RefreshInventory()
        {
            MediatedView.RefreshAvatars();
        }

        public override void OnRemove()
        {
            InventoryModel.InventoryDataReadySignal.RemoveListener(OnInventoryDataReady);
            base.OnRemove();
        }

        #endregion IInventoryDisplayer

        public Vector3 GetThemeSnappingCenter()
        {
            return MediatedView.ThemeSnappingCenter.position;
        }
    }
}
