/*
 * Runs the sticker book login when the command fires, unless the feature flag disables the book or
 * the player is in the tutorial. The command is retained while the server login is pending. A
 * reply is used only if its status is OK and every album has an id. It then initializes the asset
 * provider, the level-up pack style, the model and the service, and registers the response
 * handler. After setup it dispatches any pending rewards, checks whether the last album expired,
 * and sends login analytics. Finally(Release) ends the command whether the login resolves or
 * rejects.
 */
using System.Collections.Generic;
using BoardKings.Analytics;
using BoardKings.Analytics.Events.StickerBook;
using BoardKings.Game.Communication;
using BoardKings.Game.FeatureFlags;
using BoardKings.GUI.Popup;
using BoardKings.GUI.Popup.Signals;
using BoardKings.GUI.StickerBook.Model;
using BoardKings.Player;
using BoardKings.Progression;
using BoardKings.StickerSystem.Communication;
using BoardKings.StickerSystem.Services;
using MideRel.Extensions;
using MideRel.Logs;
using RSG;
using strange.extensions.command.impl;

namespace BoardKings.StickerSystem
{
	public class StickerBookSetupCommand : Command
	{
		const string ALBUMS_NOT_DEFINED_ERROR = "No albums defined for sticker book";
		const string ALBUM_NOT_DEFINED_ERROR = "One of the albums is not defined correctly";
		const string PLAYERPREFS_EXPIRED_ALBUM_EMPTY = "EMPTY";

        [Inject]
        public IGameServerMediatorService GameServerMediatorService { get; private set; }

        [Inject]
        public IStickerBookService StickerBookService { get; private set; }

        [Inject]
        public IStickerBookUpdater StickerBookUpdater { get; private set; }

        [Inject]
        public IStickerBookModel StickerBookModel { get; private set; }

        [Inject]
        public IStickerResponseHandler StickerResponseHandler { get; private set; }

        [Inject]
        public IStickerBookAssetProvider StickerBookAssetProvider { get; private set; }

        [Inject]
        public IFeatureFlagsModel FeatureFlagModel { get; private set; }

        [Inject]
        public IPlayerModel PlayerModel { get; private set; }

        [Inject]
        public IProgressionService ProgressionService { get; private set; }

        [Inject]
        public IBKAnalyticsManager BKAnalyticsManager { get; private set; }

        [Inject]
        public StickerPacksRewardSignal StickerPacksRewardSignal { get; private set; }

        [Inject]
        public ShowPopupSignal ShowPopupSignal { get; private set; }

        public override void Execute()
        {
            // Returning before Retain lets the command finish at once, so nothing is initialized
            // and no server call is made.
            if (FeatureFlagModel.DisableStickerBook || PlayerModel.IsOnTutorial)
            {
                return;
            }
            
            Retain();

            GameServerMediatorService.StickerBookLogin()
                .Then(response =>
                {
                    if (response.Result != ServerResponseStatusType.OK ||
                        response.Book == null ||
                        response.Book.Albums.IsNullOrEmpty())
                    {
                        Release();
                        return;
                    }
                    
                    // One null album, or one with no id, aborts the whole setup; the return leaves
                    // the Then callback before any service is initialized.
                    foreach (var album in response.Book.Albums)
                        if (album == null || album.AlbumId.IsNullOrEmpty())
                        {
                            JellyLogger.Log(ALBUM_NOT_DEFINED_ERROR, LogLevelType.Error);
                            Release();
                            return;
                        }
                        
                    // StorytellerSetupCommand later reads this flag to decide whether to load
                    // album assets before starting FTUE handling.
                    StickerBookService.ResponseFTUE = response.IsFTUE;
                    
                    StickerBookAssetProvider.Initialize();
                    ProgressionService.NextLevelPackStyle = response.LevelUpRewardPackStyleId;
                    StickerBookModel.Initialize(response.Book);
                    StickerBookService.Initialize(response);
                    StickerResponseHandler.RegisterHandler(GameServerMediatorService);
                    
                    StickerBookUpdater.CompleteSetUp();

                    // SearchForPendingRewards fills this context; the reward signal is dispatched
                    // only when it returns true.
                    StickerRewardEventContext context = new StickerRewardEventContext();
                    if (StickerBookModel.SearchForPendingRewards(context))
                        StickerPacksRewardSignal.Dispatch(context);

                    // This runs after StickerBookService.Initialize because it reads ActiveAlbumId
                    // and LastActiveAlbumId from the initialized service.
                    CheckEndDistribution();
                    
                    SendStickerBookLoginAnalyticsEvent();
                })
                .Finally(Release);
        }

        private void SendStickerBookLoginAnalyticsEvent()
        {
            // Analytics go out only when the service is initialized, the model map exists and
            // there is an active album id to look up stickers for.
            if (!StickerBookService.IsStickerBookInitialized || StickerBookModel.Map == null || StickerBookService.ActiveAlbumId.IsNullOrEmpty())
                return;
            
            BKAnalyticsStickerBookLoginEvent analytics = new BKAnalyticsStickerBookLoginEvent {StickerIdAmount = new Dictionary<string, int>()};
            List<StickerViewModel> stickers = StickerBookModel.Map.GetStickersOfAlbumId(StickerBookService.ActiveAlbumId);
            analytics.PopulateStickerBookSessionAnalyticsData(stickers);
            BKAnalyticsManager.SessionStatistics.SetUniqueStickersInSessionStart(analytics.UniqueStickers);
            BKAnalyticsManager.SendSessionEvent(analytics, false);
        }
        
        /// <summary>
        /// Compares the stored last album with the current one; "EMPTY" means no album is recorded.
        /// Example: last "A" and active "B" shows the expired popup for "A". Last "EMPTY" and
        /// active "B" (not hidden) stores "B". Last "A" and active "A" stores "A" again. When the
        /// popup is shown, LastActiveAlbumId is not changed here.
        /// </summary>
        private void CheckEndDistribution()
        {
            if (StickerBookService.IsStickerBookHidden)
                return;

            string lastActiveAlbumId = StickerBookService.LastActiveAlbumId;
            string activeAlbumId = StickerBookService.ActiveAlbumId;
            
            bool haveActiveAlbum = !activeAlbumId.IsNullOrEmpty();
            bool wasTheresAnAlbumExpired = lastActiveAlbumId != PLAYERPREFS_EXPIRED_ALBUM_EMPTY;
            
            if (wasTheresAnAlbumExpired && (!haveActiveAlbum || lastActiveAlbumId != activeAlbumId))
                ShowPopupSignal.Dispatch(new ShowPopupData(PopupType.StickerAlbumExpired, lastActiveAlbumId, PopupPriorityType.Critical));
            else if (haveActiveAlbum && !StickerBookService.ActiveAlbum.IsHidden)
                StickerBookService.LastActiveAlbumId = StickerBookService.ActiveAlbumId;
        }
	}
}
