/*
 * Serializable shapes for the mission configuration, milestones, progress and rewards carried in
 * server responses. The two reward-carrying classes flatten sticker-pack fields and rebuild them
 * on demand into a StickerPackUIVisualData through a computed StickerPack property. That property
 * returns null when there is no pack style id.
 */
using System;
using System.Collections.Generic;
using BoardKings.Economy;
using BoardKings.StickerSystem;
using BoardKings.Landmarks.Data;
using MideRel.Extensions;

namespace BoardKings.MissonQuest
{
    [Serializable]
    public class MissionConfiguration
    {
        public string PlatformerId { get; set; }
        public string MissionId { get; set; }
        /// <summary>
        /// OutOfDuration and Finished cause the missions login command to ignore the whole
        /// response.
        /// </summary>
        public PlayerMissionStatusType MissionStatusType { get; set; }
        public int EnergyThreshold { get; set; }
        public int MissionEnergy { get; set; }
        public int CurrentLocation { get; set; }
        /// <summary>
        /// When this is null or empty, the login command treats the mission as inactive.
        /// </summary>
        public List<MilestoneData> Milestones { get; set; }
        public List<MissionRewardType> NextPathTileRewards { get; set; }
        public long RemainingTimeInSec { get; set; }
        public BKResource MissionRewardResources { get; set; }
        public LandmarkData MissionRewardLandmark { get; set; }
        public MissionWheelConfig BossWheel { get; set; }
        public MissionWheelConfig PathWheel { get; set; }
        public int ShowFellowshipBarTimerInSeconds { get; set; }

        //reward pack related
     
        public string RewardPackStyleId { get; set; }
        public string StickersOfRarityText { get; set; }
        public StickerRarityType? StickerRarity { get; set; }
        public int? StickerCount { get; set; }
        public string StickerPackAlbumId { get; set; }

        /// <summary>
        /// Builds a new value on every read. Only a null RewardPackStyleId gives null here, so an
        /// empty id still produces a pack, and StickerPackAlbumId is not copied into it.
        /// </summary>
        public StickerPackUIVisualData? StickerPack
        {
            get
            {
                return RewardPackStyleId == null ? (StickerPackUIVisualData?) null : new StickerPackUIVisualData
                {
                    PackStyleId = RewardPackStyleId,
                    StickersOfRarityText = StickersOfRarityText,
                    StickerRarity = StickerRarity,
                    StickerCount = StickerCount
                };
            }
        }
    }

    [Serializable]
    public class MilestoneData
    {
        public int Steps { get; set; }
        public MilestoneType Type { get; set; }
        public bool HasPrize { get; set; }
    }

    public class MissionQuestProgressData
    {
        public int Progress { get; set; }
        /// <summary>
        /// Nullable, so a missing energy gain stays distinct from a gain of zero.
        /// </summary>
        public int? GainedMissionEnergy { get; set; }
        public WheelSlot Slot { get; set; }
        public BKResource GainedPathTileResources { get; set; }
    }

    public class MissionRewardDataLite
    {
        public BKResource Resources { get; set; }
        public LandmarkData Landmark { get; set; }
        public string PackStyleId { get; set; }
        public string StickersOfRarityText { get; set; }
        public StickerRarityType? StickerRarity { get; set; }
        public int? StickerCount { get; set; }
        /// <summary>
        /// Unlike MissionConfiguration, both a null and an empty PackStyleId give a null pack here.
        /// </summary>
        public StickerPackUIVisualData? StickerPack { get { return PackStyleId.IsNullOrEmpty()? (StickerPackUIVisualData?) null : new StickerPackUIVisualData
                { PackStyleId = PackStyleId, StickersOfRarityText = StickersOfRarityText, StickerRarity = StickerRarity, StickerCount = StickerCount}; } }
    }
}
