/*
 * Mediator base that connects a trial leaderboard view to a trial service and its data. On
 * registration it subscribes to the view's events, applies the visual configuration and fills the
 * info panel. It then builds a flat list of rows in which each prize tier row is followed by the
 * rows of players whose positions fall in that tier, and it attaches sticker pack badge and theme
 * name data to the tier rows. The _fetchedLeaderboard flag is cleared each time the view is
 * enabled and set by TryShowLeaderboard, and a show request keeps the loading indicator on until
 * that flag is set. Subclasses supply the service, the data, back handling and SetLeaderboardData.
 */
using System.Collections.Generic;
using System.Linq;
using BoardKings.Audio.SFX;
using BoardKings.Back;
using BoardKings.Game.Communication.Server;
using BoardKings.GUI.StickerBook;
using BoardKings.GUI.Trial.Tournament;
using BoardKings.Inventory;
using BoardKings.Player;
using BoardKings.Player.Profile;
using BoardKings.PlayerTrial;
using BoardKings.PlayerTrial.Data;
using BoardKings.Scriptables;
using BoardKings.StickerSystem;
using BoardKings.StickerSystem.Services;
using BoardKings.Tournament.Communication;
using BoardKings.Tournament.Data;
using BoardKings.Utils.GUI;
using BoardKings.Utils.StrangeIOC;
using MideRel.Extensions;
using UnityEngine;
using Utils.GUI;

namespace BoardKings.GUI.Trial
{
    public abstract class BaseTrialLeaderboardMediator<TUIView> : BaseMediator<TUIView> where TUIView : BaseTrialLeaderboardView
    {
        [Inject]
        public IProfilePictureProvider ProfilePictureProvider { get; private set; }
        [Inject]
        public IInventoryModel InventoryModel { set; get; }
        [Inject]
        public IPlayerModel PlayerModel { private set; get; }
        [Inject]
        public ISFXManager SFXManager { private set; get; }
        [Inject]
        public IServerServicesStateModel ServerServicesStateModel { private set; get; }
        [Inject]
        public CloseUIPanelSignal CloseUIPanelSignal { private set; get; }
        [Inject]
        public ITrialExceptionHandler TrialExceptionHandler { private set; get; }
        [Inject]
        public IBackManager BackManager { get; private set; }

        [Inject]
        public IStickerBookService StickerBookService { get; private set; }

        [Inject]
        public IStickerBookAssetProvider StickerBookAssetProvider { get; private set; }

        /// <summary>
        /// Every prize, leaderboard, sticker and timer lookup in this class reads from these two
        /// subclass-provided members, so both must be usable by the time OnRegister runs.
        /// </summary>
        public abstract IPlayerTrialService TrialService { get; }
        public abstract IPlayerTrialData TrialData { get; }

        /// <summary>
        /// False from each view enable until TryShowLeaderboard runs; OnLeaderboardShowRequest
        /// reads it to decide whether to show the loading indicator.
        /// </summary>
        protected bool _fetchedLeaderboard;

        public override void OnRegister()
        {
            base.OnRegister();

            // Handlers are attached before the IsEnabled check, so an enable that happens after
            // registration is not missed.
            MediatedView.OnLeaderboardShowRequest += OnLeaderboardShowRequest;
            MediatedView.OnViewEnabled += OnViewEnabled;
            MediatedView.OnViewDisabled += OnViewDisabled;

            // If the view was already enabled before the mediator registered, its OnEnable event
            // fired with no subscriber, so the handler is run by hand to register back handling
            // and reset the fetch flag.
            if (MediatedView.IsEnabled)
            {
                OnViewEnabled();
            }

            // Initialize must run before SetLeaderboardInfo, because it caches the action list's
            // existing children that SetInfo keeps when it clears the list, and SetInfo may then
            // overwrite the texts that Initialize set.
            MediatedView.Initialize(TrialData.TrialVisualConfiguration);

            SetLeaderboardInfo();
        }

        public override void OnRemove()
        {
            // These removals match the three subscriptions made in OnRegister, so a removed
            // mediator no longer receives view events.
            MediatedView.OnLeaderboardShowRequest -= OnLeaderboardShowRequest;
            MediatedView.OnViewEnabled -= OnViewEnabled;
            MediatedView.OnViewDisabled -= OnViewDisabled;

            base.OnRemove();
        }

        protected virtual void OnViewReset()
        {
            // The base class never calls this method; it reapplies the same visual configuration
            // as OnRegister.
            MediatedView.Initialize(TrialData.TrialVisualConfiguration);
        }

        protected virtual void OnViewEnabled()
        {
            // Each enable registers back handling, and OnViewDisabled removes it, so registrations
            // stay paired with the view's active state.
            BackManager.RegisterBack(MediatedView, OnBackPressed, false);

            // The flag is cleared here so a show request after re-enabling displays the loading
            // indicator until fresh data arrives.
            _fetchedLeaderboard = false;
        }

        protected virtual void OnViewDisabled()
        {
            BackManager.UnregisterBack(MediatedView);
        }

        protected abstract void OnBackPressed();

        protected virtual void OnLeaderboardShowRequest()
        {
            bool isLoadingIndicatorEnabled = !_fetchedLeaderboard;
            MediatedView.SetLoadingIndicator(isLoadingIndicatorEnabled);
        }

        protected abstract void SetLeaderboardData();

        protected virtual void SetLeaderboardInfo()
        {
            MediatedView.SetInfo(TrialData);
        }

        /// <summary>
        /// Tiers are listed in TrialService.Prizes order, and each tier row is followed by its
        /// players in leaderboard order. A player is listed under every tier whose IsPlayerInTier
        /// accepts their position.
        /// </summary>
        protected virtual List<TournamentLeaderboardItemData> CreateLeaderboardItemsData()
        {
            List<TournamentLeaderboardItemData> itemsList = new List<TournamentLeaderboardItemData>();

            int tierIndex = 0;
            foreach (LeaderboardPositionPrize<GiftingValuablesType> tierData in TrialService.Prizes)
            {
                if (!IsLeaderboardTierValidForAddition(tierData))
                {
                    // The skip happens before tierIndex is incremented, so indexes count only the
                    // tiers that are kept: with prizes A, B and C and B rejected, A gets 0 and C
                    // gets 1.
                    continue;
                }

                TournamentLeaderboardItemData tierItem = new TournamentLeaderboardItemData
                {
                    ItemType = TournamentLeaderboardItemType.Tier,
                    TierData = tierData,
                    TierIndex = tierIndex
                };

                tierItem.StickerPackVisualData = SetStickerPackData(tierItem.TierData.GiftValuablesAmount, TrialService.StickerPackStyles, TrialService.StickerPacksPrizes, TrialService.StickerPackAlbumId);

                SetThemeData(tierItem);

                itemsList.Add(tierItem);

                List<LeaderboardPlayer> playersInTier = GetPlayersInTier(tierData);
                foreach (LeaderboardPlayer player in playersInTier)
                {
                    var playerItem = new TournamentLeaderboardItemData
                    {
                        ItemType = TournamentLeaderboardItemType.Player,
                        PlayerData = player,
                        IsCurrentPlayer = PlayerModel.PublicPlayerId == player.PublicPlayerId
                    };

                    // The player row is built before this check and simply dropped when the
                    // subclass rejects it.
                    if (IsLeaderboardItemValidForAddition(player, tierData))
                    {
                        itemsList.Add(playerItem);
                    }
                }

                tierIndex++;
            }

            return itemsList;
        }

        /// <summary>
        /// Returns null when there are no gifts, when the sticker book is not initialized, is
        /// hidden or is inactive, or when no gift is a sticker pack. The pack gift's Amount is used
        /// as the key into both dictionaries: an Amount of 3 reads prize info and style from key 3.
        /// The returned object starts with fallback visuals, and its style is filled in later, once
        /// the album assets load.
        /// </summary>
        protected StickerPackBadgeVisualData SetStickerPackData(List<ValuableGift<GiftingValuablesType>> giftValuablesAmount, Dictionary<int, string> stickerPackStyles, Dictionary<int, StickerPackPrizeInfo> stickerPacksPrizes, string stickerPackAlbumId)
        {
            if (giftValuablesAmount.IsNullOrEmpty())
            {
                return null;
            }

            if (!StickerBookService.IsStickerBookInitialized || StickerBookService.IsStickerBookHidden || !StickerBookService.IsStickerBookActive)
            {
                return null;
            }

            ValuableGift<GiftingValuablesType> packGift = giftValuablesAmount.Find(g => g.Valuable == GiftingValuablesType.StickerPack);
            if (packGift == null)
            {
                return null;
            }

            // An empty trial album id falls back to the sticker book's active album.
            string albumId = !string.IsNullOrEmpty(stickerPackAlbumId)
                ? stickerPackAlbumId
                : StickerBookService.ActiveAlbumId;

            int packIndex = (int)packGift.Amount;

            Sprite fallbackSprite = StickerExtensions.GetFallbackPackIndicator();

            StickerPackBadgeVisualData visualData = new StickerPackBadgeVisualData
            {
                StyleImage = fallbackSprite,
                StyleColor = StickerExtensions.GetFallbackPackTextColor(),
                TextColor = Color.white
            };

            if (stickerPacksPrizes != null && stickerPacksPrizes.ContainsKey(packIndex))
            {
                StickerPackPrizeInfo prizeInfo = stickerPacksPrizes[packIndex];
                visualData.NumberOfStars = prizeInfo.StickerRarity.ToLevel();
                visualData.StickersCount = prizeInfo.StickerCount;
                visualData.StickersOfRarityText = prizeInfo.StickersOfRarityText;
            }

            if (stickerPackStyles != null && stickerPackStyles.ContainsKey(packIndex))
            {
                string skinId = stickerPackStyles[packIndex];
                // The lookup completes asynchronously, so the caller may already hold and display
                // visualData before the callback changes its style fields.
                StickerBookAssetProvider.GetAlbumPackAssets(albumId).Then(bundle =>
                {
                    PutPackInData(bundle.PackSkins, skinId, visualData);
                });
            }

            return visualData;
        }

        /// <summary>
        /// Keeps the fallback style when no skin matches the id or the skin has no indication
        /// sprite; otherwise it swaps in the skin's sprite and color and calls Update so the badge
        /// refreshes after the asynchronous load.
        /// </summary>
        private static void PutPackInData(StickerPackSkin[] skins, string styleId, StickerPackBadgeVisualData visualData)
        {
            StickerPackSkin skin = skins.GetSkinById(styleId);
            if (skin == null ||
                !skin.IndicationSprite)
            {
                return;
            }

            visualData.StyleImage = skin.IndicationSprite;
            visualData.StyleColor = skin.PackColor;

            visualData.Update();
        }

        /// <summary>
        /// Subclass filter hook; the default keeps every tier.
        /// </summary>
        protected virtual bool IsLeaderboardTierValidForAddition(LeaderboardPositionPrize<GiftingValuablesType> tierData)
        {
            return true;
        }

        /// <summary>
        /// Subclass filter hook; the default keeps every player row.
        /// </summary>
        protected virtual bool IsLeaderboardItemValidForAddition(LeaderboardPlayer leaderboardPlayer, LeaderboardPositionPrize<GiftingValuablesType> tierData)
        {
            return true;
        }

        protected virtual void DisplayView()
        {
            SetLeaderboardData();
        }

        /// <summary>
        /// Relies on SetLeaderboard having already run on the view, which records the current
        /// player's row index and the row count used for scrolling.
        /// </summary>
        protected virtual void TryShowLeaderboard()
        {
            _fetchedLeaderboard = true;

            MediatedView.SetLoadingIndicator(false);
            MediatedView.SetLeaderboardOnCurrentPlayer();
        }

        /// <summary>
        /// An empty list is treated like null, so passing an empty list still rebuilds the rows
        /// from the service and cannot show an empty leaderboard.
        /// </summary>
        protected virtual void SetLeaderboardView(List<TournamentLeaderboardItemData> itemsData = null)
        {
            // if no specific items data was set, create new one
            if (itemsData.IsNullOrEmpty())
            {
                itemsData = CreateLeaderboardItemsData();
            }

            MediatedView.SetLeaderboard(itemsData, ProfilePictureProvider, TrialService, TrialData);
        }

        protected List<LeaderboardPlayer> GetPlayersInTier(LeaderboardPositionPrize<GiftingValuablesType> tierData)
        {
            // Scans the whole leaderboard once per tier and keeps the leaderboard's order.
            return TrialService.Leaderboard.Where(player => TrialService.IsPlayerInTier(player.Position, tierData)).ToList();
        }

        protected void SetThemeData(TournamentLeaderboardItemData tierItem)
        {
            // A theme name is set only when the service has a prize theme id and this tier's gifts
            // include a Theme gift. Otherwise the name is set to null, which clears any value set
            // earlier.
            if (!TrialService.PrizeThemeId.HasValue ||
                tierItem.TierData.GiftValuablesAmount == null ||
                tierItem.TierData.GiftValuablesAmount.All(gift => gift.Valuable != GiftingValuablesType.Theme))
            {
                tierItem.ThemeName = null;
                return;
            }

            byte themeId = TrialService.PrizeThemeId.Value;
            tierItem.ThemeName = InventoryModel.InventoryData.GetThemeData(themeId).ThemeName;
        }

        protected void UpdateActiveTournamentTimer()
        {
            MediatedView.SetEndEventTimer(TrialService.TimeToEnd);
        }
    }
}
