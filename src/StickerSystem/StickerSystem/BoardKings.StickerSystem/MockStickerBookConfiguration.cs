/*
 * Serializable mock setup for a sticker book event: visibility flags, the book definition, reward
 * settings, triggers and a table that maps multipliers to pack styles. MakeRandomPrizes copies the
 * configured album and set rewards into every album and set of Book. GetPackStyleIdForMultiplierId
 * looks up a pack style id by multiplier id in PackStyleByMultipliersMap.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BoardKings.Economy.Mock;

namespace BoardKings.StickerSystem
{
    [Serializable]
    public class MockStickerBookConfiguration
    {
        /// <summary>
        /// A shared static list, not a constant, so a change made to it is seen by every user of
        /// STYLES.
        /// </summary>
        public static List<string> STYLES = new List<string>
        {
            "Basic",
            "Nice",
            "Super",
        };

        public MockStickerBookConfiguration()
        {
        }

        public bool Active { get; set; }
        public bool IsHidden { get; set; }
        public bool FTUE { get; set; }
        public string LevelUpRewardPackStyleId { get; set; }
        public StickerBookDefinition Book { get; set; }
        public MockStickerBookStarsConversionMap StarsConversionMap { get; set; }
        public int TradeLockTimeWindow { get; set; }

        public float StickerRewardProbability { get; set; }
        public int StickerRewardAmount { get; set; }

        public bool HasLandmarkReward { get; set; }
        public int RewardLandmarkId { get; set; }
        public MockBKResource CompleteSetRewards { get; set; }
        public MockBKResource CompleteAlbumRewards { get; set; }

        public StickerTriggerData[] Triggers { get; set; }
        public int PackItemsPerLocalBoard { get; set; }
        public MockPackStyleByMultiplier[] PackStyleByMultipliersMap { get; set; }

        /// <summary>
        /// Nothing here is random. Each album gets RewardLandmarkId, or null when HasLandmarkReward
        /// is false, plus the result of CompleteAlbumRewards.ToResource(). Each set gets the result
        /// of CompleteSetRewards.ToResource(). Book, its Albums, every album's Sets and both reward
        /// fields must be non-null.
        /// </summary>
        public void MakeRandomPrizes()
        {
            foreach (var album in Book.Albums) {
                album.AlbumPrizeLandmarkId = HasLandmarkReward ? (int?)RewardLandmarkId : null;
                album.AlbumPrizeResources = CompleteAlbumRewards.ToResource();

                foreach (var set in album.Sets) {
                    set.SetPrizeResources = CompleteSetRewards.ToResource();
                }
            }
        }

        /// <summary>
        /// Returns the StyleId of the first entry whose MultiplierId matches, or null when none
        /// does. For example, entries (1, Basic) and (3, Super) give Super for 3 and null for 2. A
        /// null map makes FirstOrDefault throw ArgumentNullException.
        /// </summary>
        public string GetPackStyleIdForMultiplierId(int multiplierId)
        {
            string styleId = null;
            var packStyleConfig = PackStyleByMultipliersMap.FirstOrDefault(ps => ps.MultiplierId == multiplierId);
            if (packStyleConfig != null) {
                styleId = packStyleConfig.StyleId;
            }

            return styleId;
        }

        [Serializable]
        public class MockPackStyleByMultiplier
        {
            public MockPackStyleByMultiplier()
            {
                
            }

            public int MultiplierId { get; set; }
            public string StyleId { get; set; }
        }
    }
}
