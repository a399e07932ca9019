/*
 * Drives the theme selection popup: once a theme unlock is announced, it waits until every offered
 * theme's assets are ready, builds one box per theme in the view and plays them in. A single
 * offered theme plays out automatically; two or more let the player pick one or pay gems for a new
 * set from the server. Picking unlocks the theme through the inventory model while the chosen box
 * flies into the inventory, and a transparent overlay is held until the unlock settles. The last
 * server offer, the refresh price and a flag saying a selection is on screen are shared between
 * these paths and the shop listeners. PresentThemeSelection must run first, since selection and
 * refresh both read the stored offer list.
 */
using System.Collections.Generic;
using System.Linq;
using BoardKings.Analytics;
using BoardKings.Analytics.Events;
using BoardKings.Economy;
using BoardKings.EngageButton;
using BoardKings.Game.Communication;
using BoardKings.Game.Configuration;
using BoardKings.Game.DisplayManager;
using BoardKings.GUI.InventoryPanel;
using BoardKings.GUI.Overlay;
using BoardKings.GUI.OverlayPopup;
using BoardKings.GUI.Popup;
using BoardKings.GUI.Popup.Signals;
using BoardKings.GUI.Shop.Communication.Signals;
using BoardKings.Inventory;
using BoardKings.Player;
using BoardKings.Player.Signals;
using BoardKings.Themes;
using BoardKings.Themes.Communication;
using BoardKings.Utils.DelayDispatch;
using MideRel.Configuration.Interfaces;
using MideRel.Extensions;
using MideRel.Logs;
using RSG;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace BoardKings.GUI.SelectTheme
{
    public class SelectThemePanelMediator : BaseOverlayPopupMediator<SelectThemePanelView>, IDisplayBorrower
    {
        /// <summary>
        /// Caps how many unchosen themes go into the unlock analytics event, which has exactly two
        /// name slots.
        /// </summary>
        private const int MaxUnchosenThemes = 2;

        // Animation timings.
        private const int AutoPlaySequenceBoxNumber = 1;
        /// <summary>
        /// Seconds after the inventory displayer is obtained before the inventory starts opening on
        /// the new theme, so it opens while the box is still flying.
        /// </summary>
        private const float DelayBeforeInventoryOpen = 0.55f;
        /// <summary>
        /// Seconds the inventory stays open after the box lands and the new theme is revealed,
        /// before the displayer is hidden.
        /// </summary>
        private const float DelayBeforeInventoryClose = 1.5f;

        // Server response cache
        private List<byte> _themeSelectionList;
        /// <summary>
        /// Price of one refresh, checked against the player's resources before asking the server.
        /// It is set only when two or more themes are offered, and each refresh response replaces
        /// it.
        /// </summary>
        private BKResource _currentRefreshPrice;
        /// <summary>
        /// True from the moment the boxes are built until the unlock promise settles; the shop
        /// listeners act only while it is set.
        /// </summary>
        private bool _currentlyDisplayingSelection;
        /// <summary>
        /// One instance is passed both to DisableEngageButton when boxes appear and to
        /// EnableEngageButton when a theme is picked, so both calls refer to the same state object.
        /// </summary>
        private readonly DisabledEngageButtonState _engageButtonDisableState = new DisabledEngageButtonState();

        [Inject] public ShowPopupSignal ShowPopupSignal { get; private set; }
        [Inject] public IInventoryModel InventoryModel { get; private set; }
        [Inject] public IDelayedDispatcher DelayedDispatcher { get; private set; }
        [Inject] public IDisplayManager DisplayManager { get; private set; }
        [Inject] public IBKAnalyticsManager BKAnalyticsManager { get; private set; }
        [Inject] public IConfigurationManager ConfigurationManager { get; private set; }
        [Inject] public IGameServerMediatorService GameServerMediatorService { get; private set; }
        [Inject] public IOverlayManager OverlayManager { get; private set; }
        [Inject] public IPlayerModel PlayerModel { get; private set; }
        [Inject] public IThemeAssetsLoader ThemeAssetsLoader { get; private set; }
        [Inject] public IThemeAssetsProvider ThemeAssetsProvider { get; private set; }
        [Inject] public PlayerDataChangedSignal PlayerDataChangedSignal { get; private set; }
        [Inject] public OpenShopSignal OpenShopSignal { get; private set; }
        [Inject] public ShopDidDisappearSignal ShopDidDisappearSignal { get; private set; }

        public override void OnRegister()
        {
            base.OnRegister();

            // The global presentation signal starts the flow; the view's two signals deliver the
            // player's pick and refresh clicks.
            AddListener<Themes.Signals.PresentThemeSelectionSignal, PresentThemeSelectionData>(PresentThemeSelection);
            AddListener<byte>(MediatedView.ThemeSelectedSignal, ApplySelection);
            AddListener(MediatedView.RefreshClickedSignal, RequestRefresh);

            SetupShopSignals();
        }

        private void SetupShopSignals()
        {
            // Opening the shop over a live selection deactivates the panel root without clearing
            // it, and closing the shop reactivates it. Nothing happens when no selection is
            // showing.
            AddListener(OpenShopSignal, () =>
            {
                if (_currentlyDisplayingSelection)
                {
                    MediatedView.ForceSetActiveState(false);   
                }
            });

            AddListener(ShopDidDisappearSignal, () =>
            {
                if (_currentlyDisplayingSelection)
                {
                    MediatedView.ForceSetActiveState(true);
                }
            });
        }

        private void PresentThemeSelection(PresentThemeSelectionData themeSelectionData)
        {
            // A null or empty offer means there is nothing to choose, so no state is touched and
            // the engage button stays enabled.
            if (themeSelectionData == null || themeSelectionData.ThemeSelectionList.IsNullOrEmpty())
            {
                // Edge case - last theme unlock has no new themes left to display so the player is just moving to next theme
                return;
            }

            // All state changes wait until every theme's assets resolve. If loading rejects,
            // nothing is shown and the flag stays false.
            GetThemeBoxAssets(themeSelectionData.ThemeSelectionList)
                .Then(themeMapping =>
                {
                    _currentlyDisplayingSelection = true;
                    InventoryModel.NextThemeUnlockScore = themeSelectionData.NextThemeUnlockScore;
                    DisableEngageButton(_engageButtonDisableState);
                    _themeSelectionList = themeSelectionData.ThemeSelectionList;

                    MediatedView.LoadBoxes(themeMapping);

                    // Example: offer [4] plays the single box automatically with clicks disabled,
                    // and the view dispatches the pick itself. Offer [4, 9] enables clicks and
                    // waits for the player.
                    var showInSingularFashion = _themeSelectionList.Count == 1;

                    MediatedView.Play();

                    if (showInSingularFashion)
                    {
                        MediatedView.InteractionEnabled = false;
                        MediatedView.PlaySingularBoxSequence(DelayedDispatcher);
                    }
                    else
                    {
                        MediatedView.InteractionEnabled = true;
                        _currentRefreshPrice = themeSelectionData.RefreshPrice;
                        MediatedView.PlayMultipleBoxSequence().Then(() =>
                        {
                            // The refresh button appears only after every box has finished
                            // showing, and only when the server marked this offer as refreshable.
                            if (!themeSelectionData.IsSelectionRefreshable)
                            {
                                return;
                            }

                            MediatedView.ShowRefresh();
                            MediatedView.SetRefreshGemsPrice(themeSelectionData.RefreshPrice.PremiumCurrency);
                        });
                    }
                });
        }

        /// <summary>
        /// Asks for every theme's ready promise together, then loads the inventory box assets for
        /// each id synchronously and keys them by id, so a repeated id yields one entry. Example:
        /// ids [3, 7] give two ready promises and, once both resolve, a mapping with keys 3 and 7.
        /// The returned promise rejects if any ready promise rejects.
        /// </summary>
        private IPromise<Dictionary<byte, InventoryThemeBoxAssets>> GetThemeBoxAssets(List<byte> themeIds)
        {
            var themeBoxMapping = new Dictionary<byte, InventoryThemeBoxAssets>();
            var themeBoxesPromise = new Promise<Dictionary<byte, InventoryThemeBoxAssets>>();

            var themeAssetPromises = themeIds.Select(themeId => ThemeAssetsProvider.GetThemeReadyPromise(themeId));

            Promise.All(themeAssetPromises).Then(() =>
            {
                foreach (var culledThemeId in themeIds)
                {
                    var themeBoxAssets = ThemeAssetsLoader.LoadInventoryBox(culledThemeId);

                    themeBoxMapping[culledThemeId] = themeBoxAssets;
                }

                themeBoxesPromise.Resolve(themeBoxMapping);
            }).Catch(ex => themeBoxesPromise.Reject(ex));

            return themeBoxesPromise;
        }

        /// <summary>
        /// Locks input, removes the refresh button and hands the engage button back before any
        /// animation runs. The unlock request starts immediately and runs alongside the box
        /// animation.
        /// </summary>
        private void ApplySelection(byte selectedThemeId)
        {
            MediatedView.InteractionEnabled = false;
            MediatedView.HideRefresh();
            EnableEngageButton(_engageButtonDisableState);

            // The piniata flag is true only when a real choice was shown. Example: offer [5] gives
            // false, offer [5, 9] gives true.
            var isAutoPlay = _themeSelectionList.Count == 1;
            var isPiniata = !isAutoPlay;
            var unLockPromise = InventoryModel.UnlockTheme(selectedThemeId, isPiniata);

            // Finally runs whether the transport animation resolved or rejected. The transparent
            // overlay then blocks input until the unlock promise also settles.
            TransportBoxAndHideView(selectedThemeId).Finally(() =>
            {
                string overlayToken = null;
                // The finally block attaches the unlock handler and clears the flag even if
                // showing the overlay throws. A null token means no overlay was shown, so there is
                // nothing to hide.
                try
                {
                    OverlayManager.Show(OverlayType.Transparent, out overlayToken);
                }
                finally
                {
                    unLockPromise.Finally(() =>
                    {
                        if (overlayToken != null)
                        {
                            OverlayManager.Hide(overlayToken);
                        }

                        _currentlyDisplayingSelection = false;
                    }); 
                }
            });

            // Runs synchronously, before any animation completes, while the stored offer list
            // still holds the themes that were shown.
            ReportAnalytics(selectedThemeId);
        }

        /// <summary>
        /// Affordability is checked locally first. A player who can't pay sees a critical
        /// out-of-gems popup, and the server is never asked.
        /// </summary>
        private void RequestRefresh()
        {
            if (!PlayerModel.CanPlayerAffordResource(_currentRefreshPrice))
            {
                ShowPopupSignal.Dispatch(new ShowPopupData(PopupType.OutOfGems, null, 
                    PopupPriorityType.Critical));
                return;
            }
            
            // Input stays off for the whole round trip, so repeated clicks can't send a second
            // request. It comes back on after the new boxes finish showing, or in the failure
            // handler.
            MediatedView.InteractionEnabled = false;
            
            GameServerMediatorService.RequestRefreshThemeSelection()
                .Then((ServerResponseRefreshThemeSelection response) =>
                {
                    // The server's resource totals after the charge replace the local ones, and
                    // listeners are told that player data changed.
                    UpdatePlayerResources(response.CurrentResources);

                    _themeSelectionList = response.ThemeSelectionList;
                    _currentRefreshPrice = response.RefreshPrice;
                    
                    var isRefreshable = response.IsSelectionRefreshable;

                    // When the new offer can't be refreshed again, the button is hidden now and
                    // its price is never updated.
                    if (!isRefreshable)
                    {
                        MediatedView.HideRefresh();
                    }

                    // Old boxes are scaled down and destroyed before the new ones load, so the
                    // view's box list only ever holds the current offer.
                    return MediatedView.ScaleDownAndClearThemeBoxes().Then(() =>
                    {
                        return GetThemeBoxAssets(_themeSelectionList).Then(themeMaping =>
                        {
                            MediatedView.LoadBoxes(themeMaping);
                            MediatedView.PlayMultipleBoxSequence().Then(() =>
                            {
                                MediatedView.InteractionEnabled = true;

                                if (!isRefreshable)
                                {
                                    return;
                                }

                                MediatedView.SetRefreshGemsPrice(_currentRefreshPrice.PremiumCurrency);
                            });
                        });
                    });
                }).Catch((ex) =>
                {
                    // Any rejection in the request chain lands here. Clicks are re-enabled so the
                    // player can retry or pick, and the error is logged.
                    MediatedView.InteractionEnabled = true;
                    JellyLogger.Log("Failed request refresh theme selection : " + ex.Message,
                        LogLevelType.Exception);
                });
        }
        
        /// <summary>
        /// Names the chosen theme and up to two others from the offer. Example: offer [2, 5, 8]
        /// with 5 chosen filters to [2, 8]; the stack pops 8 first, so the first unchosen name is
        /// theme 8 and the second is theme 2. An offer of [4] with 4 chosen leaves both unchosen
        /// names null.
        /// </summary>
        private void ReportAnalytics(byte unlockedThemeId)
        {
            var unlockedThemeName = GetThemeNameFromIndex(unlockedThemeId);
            string unchosenFirstThemeName = null;
            string unchosenSecondThemeName = null;
            var notChosenThemes = new Stack<byte>(_themeSelectionList
                .Where(themeId => themeId != unlockedThemeId).Take(MaxUnchosenThemes));

            if (!notChosenThemes.IsNullOrEmpty())
            {
                unchosenFirstThemeName = GetThemeNameFromIndex(notChosenThemes.Pop());
            }

            if (!notChosenThemes.IsNullOrEmpty())
            {
                unchosenSecondThemeName = GetThemeNameFromIndex(notChosenThemes.Pop());
            }
            
            var themeUnlockEvent = new BKAnalyticsEventThemeUnlock(unlockedThemeName, unchosenFirstThemeName,
                    unchosenSecondThemeName);
                
            BKAnalyticsManager.SendSessionEvent(themeUnlockEvent);
        }

        /// <summary>
        /// Borrows the inventory displayer and reads its snapping center as the flight target.
        /// Inventory opening is scheduled after a short delay while the view closes the chosen box
        /// and flies it there. After the flight, successful or not, the new theme is revealed and
        /// the panel hidden; then, after a longer delay, the displayer is hidden, and the returned
        /// promise settles with that hide.
        /// </summary>
        private IPromise TransportBoxAndHideView(int selectedThemeId)
        {
            var inventoryPosition = Vector3.zero;
            IPromise ans = null;
            DisplayManager.UseDisplayer<IInventoryDisplayer>(this, displayer =>
            {
                inventoryPosition = displayer.GetThemeSnappingCenter();

                DelayedDispatcher.DelayedPromise(DelayBeforeInventoryOpen)
                    .Then(() =>
                    {
                        displayer.ShowOnTheme(OpenInventorySourceType.ThemeSelect, selectedThemeId, true, true);
                    });    //The inventory should start opening.
                
                ans = MediatedView.CloseAndTransportChosenBoxToInventory(inventoryPosition).Finally(() =>
                {
                    displayer.OpenNewTheme(selectedThemeId);
                    MediatedView.Hide();
                }).Then(() =>
                {
                    return DelayedDispatcher.DelayedPromise(DelayBeforeInventoryClose).Then(() =>
                    {
                        return displayer.Hide();
                    });
                });
            });

            return ans;
        }

        /// <summary>
        /// The byte id is used directly as an index into the configured theme name list. Example:
        /// with five names configured, id 5 is out of range, so an error is logged and an empty
        /// string returned.
        /// </summary>
        private string GetThemeNameFromIndex(byte themeIndex)
        {
            var boardkingsConfiguration = ConfigurationManager.GetConfiguration<BoardKingsConfiguration>();
            
            if (boardkingsConfiguration.ThemeNames.Count > themeIndex)
            {
                return boardkingsConfiguration.ThemeNames[themeIndex];
            }
            
            JellyLogger.Log($"Could not translate Theme ID {themeIndex} to theme name!", LogLevelType.Error);
            
            return string.Empty;
        }

        /// <summary>
        /// The server's totals overwrite the model, and the change signal lets displays that show
        /// resources update.
        /// </summary>
        private void UpdatePlayerResources(BKResource resources)
        {
            PlayerModel.SetPlayerResources(resources);
            PlayerDataChangedSignal.Dispatch();
        }
    }
}
