/*
 * Starts sticker book first-time-user handling. It skips when the feature is disabled, the player
 * is in the tutorial, or the book is hidden or not initialized. With no active album it clears
 * both FTUE flags and releases. When the server reply or the service marks FTUE, the album assets
 * are loaded first, and handling starts only if they load. If they fail while the server flag is
 * set, a handler moves that flag to IsFTUE when a pack reward arrives. Otherwise handling starts
 * directly, and each path releases the command.
 */
using BoardKings.Game.FeatureFlags;
using BoardKings.Player;
using BoardKings.Services;
using BoardKings.StickerSystem.Services;
using BoardKings.Types;
using RSG;
using strange.extensions.command.impl;

namespace BoardKings.StickerSystem
{
	public class StorytellerSetupCommand : Command
	{
        [Inject]
        public IStickerBookService StickerBookService { get; private set; }

        [Inject]
        public IStickerBookAssetProvider StickerBookAssetProvider { get; private set; }

        [Inject]
        public IFeatureFlagsModel FeatureFlagModel { get; private set; }

        [Inject]
        public IPlayerModel PlayerModel { get; private set; }

        [Inject]
        public IBKEventService BKEventService { get; private set; }

        public override void Execute()
        {
            if (FeatureFlagModel.DisableStickerBook || PlayerModel.IsOnTutorial ||
                StickerBookService.IsStickerBookHidden || !StickerBookService.IsStickerBookInitialized)
            {
                return;
            }
            
            Retain();
            
            ValidateAlbumAndSetup();
        }

        private void ValidateAlbumAndSetup()
        {
            // Without an active album there is nothing to introduce, so both flags are cleared to
            // keep a later run from starting FTUE.
            if (StickerBookService.ActiveAlbumId == null)
            {
                StickerBookService.IsFTUE = false;
                StickerBookService.ResponseFTUE = false;
                Release();
                return;
            }

            if (StickerBookService.ResponseFTUE || StickerBookService.IsFTUE)
            {
                StickerBookAssetProvider.GetAlbumBookAssets(StickerBookService.ActiveAlbumId)
                    .Then(asset => { StartFTUEHandling(); })
                    .Catch(ex =>
                    {
                        // Only the server-side flag is carried over; when only IsFTUE was set, a
                        // failed asset load just ends the command.
                        if (StickerBookService.ResponseFTUE)
                        {
                            BKEventService.SubscribeHandler(BKEventType.PackRewardReceived, () =>
                            {
                                StickerBookService.IsFTUE = true;
                                StickerBookService.ResponseFTUE = false;
                            }, true);
                        }

                        Release();
                    });
            }
            else
            {
                // With neither flag set, handling still starts, with ResponseFTUE passed as false.
                StartFTUEHandling();
            }
        }

        private void StartFTUEHandling()
        {
            // Release sits in Finally so the command ends whether FTUE handling resolves or
            // rejects.
            StickerBookService.StartFTUEHandling(StickerBookService.ResponseFTUE)
                .Finally(Release);
        }
	}
}
