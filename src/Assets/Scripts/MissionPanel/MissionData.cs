/*
 * Data passed to the mission panel views. BasicMissionData carries the quest, prices, models and
 * two callbacks; BuildingQuestSlice installs ActionAccepted and ActionRejected and relies on them
 * being invoked. MissionData adds the building, the district and the tile index that DistrictData
 * sorts by.
 */
using System;
using BoardKings.Building;
using BoardKings.Economy;
using BoardKings.LoginSettings;
using BoardKings.Path.Data;
using BoardKings.Player.Profile;
using BoardKings.Quests;
using BoardKings.Timing.Timer;
using RSG;
using UnityEngine;

namespace BoardKings.MissionPanel
{
    public class BasicMissionData
    {
        public BuildingUpgradeData UpgradeData;
        public BKResource VisualPrice;
        public BKResource PlayerResources;
        public IQuestModel QuestModel;
        public ILoginSettingsModel LoginSettingsModel;
        public Action ActionAccepted;
        public Action ActionRejected;
    }

    public class MissionData : BasicMissionData
    {
        public int TileIndex;
        public BuildingData BuildingData;
        public DistrictType DistrictType;
        /// <summary>
        /// Resolved asynchronously; BuildingQuestSlice shows the building image only after this
        /// promise resolves.
        /// </summary>
        public IPromise<Sprite> BuildingSpritePromise;
        public IProfilePictureLoader ProfilePictureLoader;
        public ITimerRunner TimeRunner;
    }
}
