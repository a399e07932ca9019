/*
 * Tracks which duplicate stickers of one album the player has picked for a stars trade, and works
 * out what that pick converts into. Initialize must run first: it sets the album id and the
 * conversion table, and until then every aggregate returns 0 or null. Select and unselect calls
 * write AmountSelected onto the shared sticker view models held by the injected StickerBookModel's
 * map. Each change is announced through AlbumDuplicatesUpdated with a sticker id and a signed
 * difference. The conversion methods turn the selected copies into a star total and pick stickers
 * to fill the best tier reachable.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.GUI.StickerBook;
using BoardKings.Economy;
using BoardKings.GUI.StickerBook;
using BoardKings.GUI.StickerBook.Model;
using BoardKings.StickerSystem;
using MideRel.Extensions;
using StickerSystem.Data;
using strange.extensions.signal.impl;
using UnityEngine;

namespace StickerSystem.Services
{
    public class StickerBookDuplicatesModel : IStickerBookDuplicatesModel, IStickerBookDuplicatesSelection
    {
        /// <summary>
        /// Carries a sticker id and a signed change; bulk operations send an empty id.
        /// </summary>
        private readonly Signal<string, int> _albumDuplicatesUpdated = new Signal<string, int>();

        private bool _isTradeAvailable;

        [Inject]
        public IStickerBookModel StickerBookModel { get; private set; }
        public string AlbumId { get; private set; }
        /// <summary>
        /// Each aggregate returns 0 before an album is set, because the private sequences are null
        /// then and summing them would throw.
        /// </summary>
        public int TotalSelectedCards { get { return AlbumId.IsNullOrEmpty() ? 0 : AllSelectedDuplicateStickers.Sum(sticker => sticker.AmountSelected); } }
        public int TotalSelectedStars { get { return AlbumId.IsNullOrEmpty() ? 0 : AllSelectedDuplicateStickers.Sum(sticker => sticker.Definition.Rarity.ToLevel() * sticker.AmountSelected); } }
        /// <summary>
        /// Stars weigh each sticker by its rarity level, so one level-2 sticker with 3 tradable
        /// copies plus one level-1 sticker with 1 copy gives 7.
        /// </summary>
        public int MaxTradableStars { get { return AlbumId.IsNullOrEmpty() ? 0 : AllDuplicateStickers.Sum(sticker => sticker.Definition.Rarity.ToLevel() * sticker.TradableCount); } }
        public int MaxTradableCards { get { return AlbumId.IsNullOrEmpty() ? 0 : AllDuplicateStickers.Sum(sticker => sticker.TradableCount); } }
        public StickerStarsConversionTable StickerStarsConversionTable { get; private set; }
        public List<StickerViewModel> AllDuplicates { get { return AlbumId.IsNullOrEmpty() ? null : AllDuplicateStickers.ToList(); } }
        public Signal<string, int> AlbumDuplicatesUpdated { get { return _albumDuplicatesUpdated; } }
        
        /// <summary>
        /// Re-queried from the map on every access, so it always reflects the current TradableCount
        /// values.
        /// </summary>
        private IEnumerable<StickerViewModel> AllDuplicateStickers { get { return AlbumId.IsNullOrEmpty() ? null : StickerBookModel.Map.GetStickersOfAlbumId(AlbumId).Where(sticker => sticker.TradableCount > 0); } }
        private IEnumerable<StickerViewModel> AllSelectedDuplicateStickers { get { return AlbumId.IsNullOrEmpty() ? null : AllDuplicateStickers.Where(sticker => sticker.AmountSelected > 0); } }
        /// <summary>
        /// Repeats each definition AmountSelected times, so a sticker with 2 selected copies
        /// appears twice in the pool.
        /// </summary>
        private IEnumerable<StickerDefinition> SelectedStickersForConversion { get { return AlbumId.IsNullOrEmpty() ? null : AllDuplicateStickers.SelectMany(sticker => Enumerable.Repeat(sticker.Definition, sticker.AmountSelected)); } }

        public void Initialize(string albumId, Dictionary<int, BKResource> starsConversionMap, bool isTradingActive)
        {
            AlbumId = albumId;
            StickerStarsConversionTable = new StickerStarsConversionTable(starsConversionMap);

            _isTradeAvailable = isTradingActive;
        }

        public void SelectSticker(string stickerId, bool selectAllOwned = false)
        {
            var sticker = StickerBookModel.Map.GetStickerById(stickerId);
            if (sticker == null || !sticker.HasDuplicates)
            {
                return;
            }

            var previousSelected = sticker.AmountSelected;
            // Selection must leave at least one owned copy: with 3 owned and 1 selected, 3 > 2
            // allows another; with 2 owned and 1 selected it stops.
            var stickerNotLastCard = sticker.Definition.AmountOwned > previousSelected + 1;
            if (!stickerNotLastCard)
            {
                return;
            }

            var tradable = sticker.TradableCount;
            // Selecting all jumps straight to TradableCount; otherwise one copy is added, capped
            // at TradableCount.
            var amountSelected = selectAllOwned ? tradable : Mathf.Min(previousSelected + 1, tradable);

            sticker.AmountSelected = amountSelected;
            _albumDuplicatesUpdated.Dispatch(stickerId, amountSelected - previousSelected);
        }

        public void SelectAllOrNone(bool selectAll)
        {
            // Returns without dispatching when there is no album or no tradable duplicate.
            if (AllDuplicateStickers.IsNullOrEmpty())
            {
                return;
            }

            var accSelectDiff = 0;
            foreach (var duplicate in AllDuplicateStickers)
            {
                var previousSelected = duplicate.AmountSelected;
                duplicate.AmountSelected = selectAll ? duplicate.TradableCount : 0;
                accSelectDiff += duplicate.AmountSelected - previousSelected;
            }

            // One combined signal with the net change across all duplicates, rather than one per
            // sticker.
            _albumDuplicatesUpdated.Dispatch(string.Empty, accSelectDiff);
        }

        public void UnSelectSticker(string stickerId, bool unSelectAllOwned = false)
        {
            var sticker = StickerBookModel.Map.GetStickerById(stickerId);
            if (sticker == null || !sticker.HasDuplicates)
            {
                return;
            }

            var previousSelected = sticker.AmountSelected;
            if (previousSelected <= 0)
            {
                return;
            }

            // Unselecting all drops the count to zero; otherwise it goes down by one.
            var amountSelected = unSelectAllOwned ? 0 : previousSelected - 1;

            sticker.AmountSelected = amountSelected;
            _albumDuplicatesUpdated.Dispatch(stickerId, amountSelected - previousSelected);
        }

        public void CleanSelection()
        {
            // Read before clearing, since the total falls to zero once the counts are reset.
            var totalSelectedStars = TotalSelectedStars;
            AllDuplicateStickers.ForEach(sticker => sticker.AmountSelected = 0);
            _albumDuplicatesUpdated.Dispatch(string.Empty, -totalSelectedStars);
        }

        public StickerStarsConversionResult GetBestPossibleConversionForStickers(List<StickerDefinition> stickers)
        {
            return GetMaxPossibleConversionForStickers(stickers);
        }

        public StickerStarsConversionResult GetCurrentConversionResult()
        {
            return GetMaxPossibleConversionForStickers(SelectedStickersForConversion);
        }

        public bool IsTradeAvailable(string albumId)
        {
            // Trading needs the active flag, a matching non-empty album id and a table with at
            // least one tier.
            return _isTradeAvailable 
                   && !albumId.IsNullOrEmpty()
                   && !AlbumId.IsNullOrEmpty()
                   && albumId == AlbumId
                   && StickerStarsConversionTable != null
                   && !StickerStarsConversionTable.ConversionTiers.IsNullOrEmpty();
        }

        private StickerStarsConversionResult GetMaxPossibleConversionForStickers(IEnumerable<StickerDefinition> stickers)
        {
            if (stickers.IsNullOrEmpty())
            {
                return StickerStarsConversionResult.NoResult;
            }

            var stickersPool = stickers.ToList();
            // Each copy contributes its rarity level to the total; the table then chooses the
            // starting tier from that total, and a zero tier means nothing can be converted.
            var totalStars = stickersPool.Sum(sticker => sticker.Rarity.ToLevel());
            var startingTier = StickerStarsConversionTable.GetMaxConversionTierForStars(totalStars);

            if (startingTier.IsZero)
            {
                return StickerStarsConversionResult.NoResult;
            }

            return GetMinimumStickersToFulfillConversionTier(stickersPool, startingTier);
        }

        /// <summary>
        /// Fills the tier greedily from the highest-rarity copies down, then returns the chosen
        /// copies counted by sticker id, together with the stars actually used.
        /// </summary>
        private StickerStarsConversionResult GetMinimumStickersToFulfillConversionTier(List<StickerDefinition> stickersPool, StickerStarsConversionTier tier)
        {
            var totalStars = stickersPool.Sum(sticker => sticker.Rarity.ToLevel());
            if (tier.IsZero || totalStars < tier.Stars)
            {
                return StickerStarsConversionResult.NoResult;
            }

            // Highest stars first, so large stickers are spent before small ones top up the
            // remainder.
            var stickers = stickersPool.OrderByDescending(sticker => sticker.Rarity.ToLevel()).ToList();
            var remainingStarsToFill = tier.Stars;

            var usedStickers = new Dictionary<string, int>();
            var usedStars = 0;
            StickerDefinition lastSkippedSticker = null;
            for (var i = 0; i < stickers.Count; i++)
            {
                var sticker = stickers[i];
                var starsSticker = sticker.Rarity.ToLevel();
                var id = sticker.StickerId;

                // A copy is taken only if it fits in the remaining stars without going past them.
                if (remainingStarsToFill > 0 && remainingStarsToFill - starsSticker >= 0)
                {
                    if (!usedStickers.ContainsKey(id))
                    {
                        usedStickers[id] = 0;
                    }

                    usedStickers[id]++;
                    remainingStarsToFill -= starsSticker;
                    usedStars += starsSticker;
                }
                else if (remainingStarsToFill > 0)
                {
                    // Remembers the most recent copy that was too large to fit, as a fallback.
                    lastSkippedSticker = sticker;
                }

                // On the last element, if the tier is still not filled, the last skipped copy is
                // added even though it overshoots. For a 5-star tier with copies of 3, 3 and 1
                // stars: take 3, skip 3, take 1, leaving 1 short, so the skipped 3 is added and
                // usedStars ends at 7.
                if (i == stickers.Count - 1 && remainingStarsToFill > 0)
                {
                    id = lastSkippedSticker.StickerId;
                    starsSticker = lastSkippedSticker.Rarity.ToLevel();
                    if (!usedStickers.ContainsKey(id))
                    {
                        usedStickers[id] = 0;
                    }

                    usedStickers[id]++;
                    remainingStarsToFill -= starsSticker;
                    usedStars += starsSticker;
                }
            }

            return new StickerStarsConversionResult(usedStickers, tier, usedStars);
        }

    }
}
