/*
 * Platformer mission service contract, extending ICollectibleTileService. Initialize takes the
 * first mission configuration, the energy items and the massive trail data. Gameplay code then
 * pushes energy deltas and quest tiles, reports trail wins and plays milestone prizes. TimeToEnd
 * and the PlatformersTimerTicked event expose the countdown, and two calls switch between the
 * world and progression UI.
 */
using System;
using System.Collections.Generic;
using BoardKings.Economy;
using BoardKings.Landmarks.Data;
using BoardKings.Quests;
using BoardKings.Scriptables;
using BoardKings.StickerSystem;
using RSG;
using strange.extensions.signal.impl;
using UnityEngine;
using BoardKings.GUI.Shop.Communication.Signals;
using BoardKings.Platformer;

namespace BoardKings.MissonQuest
{
    public interface IPlatformersService : ICollectibleTileService
    {
        TimeSpan TimeToEnd { get; }
        IMassiveTrailData MassiveTrailData { get; }

        event Action PlatformersTimerTicked;

        bool IsMassiveTrailActive { get; }
        bool MissionProgressionAlreadyShown { get; }
        int CurrentMassiveTrailMissionIndex { get; }

        void Initialize(MissionConfiguration initialConfiguration,List<int> energyItems, IMassiveTrailData massiveTrailData);
        
        //Gameplay calls
        void UpdateEnergy(int deltaMissionEnergy, Vector3? energyOrigin = null,
            ShopResourceBoughtSignalContext context = null);
        /// <summary>
        /// Same signature as ILayoutQuestServiceUpdater.SetQuestItems, with the same silent flag.
        /// </summary>
        void SetQuestItems(List<int> questTiles, bool silent);
        void HandleTrailMissionWonWithPrizes(BKResource missionRewards, LandmarkData landmarkReward);
        /// <summary>
        /// Returns a promise, so a caller can chain work after the prize sequence settles.
        /// </summary>
        IPromise PlayMissionMilestonePrize(bool isMissionReward, MilestoneData lastMilestone, BKResource missionReward, LandmarkData landmarkData, List<StickerPack> stickerPacks);

        /// <summary>
        /// immediate defaults to false, while the reverse transition in the next member has no such
        /// option.
        /// </summary>
        IPromise TransitionFromWorldToProgressionUI(bool immediate = false);
        IPromise TransitionFromProgressionToWorldUI();
    }
}
