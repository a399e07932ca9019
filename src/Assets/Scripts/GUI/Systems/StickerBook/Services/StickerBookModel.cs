/*
 * Holds the sticker book definition and the inventory map built from it, and scans the book for
 * prizes that are waiting to be claimed. Initialize builds the map with a prefixed logger and must
 * run before the map or the reward search is used. The reward search fills a context with album
 * and set view models taken from that map.
 */
using System.Collections.Generic;
using BoardKings.GUI.StickerBook.Model;
using BoardKings.Logs;
using BoardKings.Economy;
using MideRel.Logs;

namespace BoardKings.StickerSystem
{
    public class StickerBookModel : IStickerBookModel
    {
        private const string LOGGER_PREFIX = "StickerBook";

        [Inject]
        public IBKLoggingService LoggingService { get; private set; }
        public StickerBookDefinition Book { get; private set; }
        public StickerInventoryMap Map { get; private set; }

        public BKResource GainedResource { get; set; }
        public List<byte> CopsPositions { get; set; }

        /// <summary>
        /// A null book leaves Book and Map unchanged.
        /// </summary>
        public void Initialize(StickerBookDefinition book)
        {
            if (book == null)
            {
                return;
            }

            Book = book;
            var logger = LoggingService.GetLogger(LOGGER_PREFIX);
            Map = new StickerInventoryMap(Book, logger);
        }

        public bool SearchForPendingRewards(StickerRewardEventContext rewardContext)
        {
            var pendingReward = false;
            // Both lists are replaced on every call, so the context holds only the results of the
            // latest search.
            rewardContext.SetsCompletedToClaim = new List<StickerSetViewModel>();
            rewardContext.AlbumsCompletedToClaim = new List<StickerAlbumViewModel>();
            foreach (var album in Book.Albums)
            {
                if(IsAlbumPendingPrizeClaim(album))
                {
                    pendingReward = true;
                    var albumViewModel = Map.GetAlbumById(album.AlbumId);
                    rewardContext.AlbumsCompletedToClaim.Add(albumViewModel);
                }

                // Sets are checked whether or not their album has a pending prize.
                foreach (var set in album.Sets)
                {
                    if (IsSetPendingPrizeClaim(set))
                    {
                        pendingReward = true;
                        var setViewModel = Map.GetSetById(set.SetId);
                        rewardContext.SetsCompletedToClaim.Add(setViewModel);
                    }
                }
            }

            return pendingReward;
        }

        private bool IsSetPendingPrizeClaim(StickerSetDefinition set)
        {
            return set.PrizeState == StickerPrizeStateType.Pending && !set.SetPrizeResources.IsZero;
        }

        private bool IsAlbumPendingPrizeClaim(StickerAlbumDefinition album)
        {
            // An album counts as pending when it has non-zero prize resources or a landmark prize
            // id; a set qualifies only through its resources.
            return album.PrizeState == StickerPrizeStateType.Pending && (!album.AlbumPrizeResources.IsZero || album.AlbumPrizeLandmarkId != null);
        }
    }
}
