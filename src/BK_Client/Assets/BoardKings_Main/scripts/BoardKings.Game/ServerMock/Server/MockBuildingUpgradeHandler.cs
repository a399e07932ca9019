/*
 * Applies a building upgrade or repair on the mock server and builds the response.
 * HandleMockUpgrade matches the request to an open quest by building index. It checks payment
 * either in cash and keys or in premium currency covering the missing keys, then updates the
 * building and the player's resources. Next it replaces the quest, may expand the board and offer
 * themes, and finally saves the player data. It returns null when no quest matches or the player
 * cannot pay.
 */
#pragma warning disable 1591

using System.Collections.Generic;
using System.Linq;
using BoardKings.Board.Data;
using BoardKings.Building;
using BoardKings.Economy;
using BoardKings.Game.Communication;
using BoardKings.Game.ServerMock.Server.Utils;
using BoardKings.LoginSettings;
using MideRel.Extensions;
using UnityEngine;

namespace BoardKings.Game.ServerMock.Server
{
    public class MockBuildingUpgradeHandler
    {
        public static ServerResponseBuildingUpgrade HandleMockUpgrade(MockServerPlayerData playerData,
            ServerRequestBuildingUpgrade buildingData
            , LoginSettingsData loginSettings,List<BuildingUpgradeData> overrideNewQuests = null)
        {
            var quest =
                playerData.CurrentQuests.FirstOrDefault(x =>
                    x.BuildingIndexToUpgrade == buildingData.BuildingIndexToUpgrade);
            if (quest == null)
                return null;

            // The cash path needs both the cash and the keys in full.
            var canPayCash = playerData.PlayerData.Resources.Cash >= quest.Price.Cash
                             && playerData.PlayerData.Resources.Keys >= quest.Price.Keys;

            var premiumExchangeRatio = loginSettings.PremiumExchangeRatio;
            // Prices the missing keys in premium currency. For example, a price of 55 keys with 20
            // owned at ratio 10 gives ceil(35/10) = 4.
            var missingGems = GetMissingGems(playerData.PlayerData.Resources.Keys, quest.Price.Keys,
                premiumExchangeRatio);

            // The premium fallback compares only premium currency against the cost of the missing
            // keys.
            var canPayPremium = canPayCash
                                || playerData.PlayerData.Resources.PremiumCurrency >= missingGems;
            if (canPayPremium)
            {
                var whattoUpgrade = playerData.BoardData.Buildings[quest.BuildingIndexToUpgrade];
                var isRepair = quest.QuestType == QuestType.Repair;
                // A repair keeps the level, while both upgrade and repair clear the damage flag.
                if (!isRepair)
                {
                    whattoUpgrade.Level++;
                }

                whattoUpgrade.IsDamaged = false;
                BoardData newBoardData = null;

                // The building is already updated when ExpandBoard receives the board. A null
                // result keeps the current board, and BoardExpansionState stays null.
                if (whattoUpgrade.Type == BuildingType.TownHall)
                {
                    newBoardData = TempServerMockBoardData.ExpandBoard(playerData.BoardData);
                    if (newBoardData != null)
                    {
                        playerData.SetBoardData(newBoardData);
                    }
                }


                if (canPayCash)
                {
                    playerData.PlayerData.Resources.Cash -= quest.Price.Cash;
                    playerData.PlayerData.Resources.Keys -= quest.Price.Keys;
                }
                else
                {
                    // Premium path: all owned keys are used up and the shortfall is paid in
                    // premium currency.
                    playerData.PlayerData.Resources.Keys = 0;
                    playerData.PlayerData.Resources.PremiumCurrency -= missingGems;
                }

                playerData.PlayerData.Score += loginSettings.BaseBuildingScore;
                playerData.CompletedQuests++;
                playerData.CurrentQuests.Remove(quest);

                // The completed quest is removed first. overrideNewQuests then replaces the whole
                // list; otherwise the generator runs against the updated player data.
                if (overrideNewQuests != null)
                {
                    playerData.CurrentQuests = overrideNewQuests;
                }
                else
                {
                    MockQuestGenerator.CreateMockQuestForMockPlayer(playerData);
                }


                // Themes are offered only after upgrading a dependency-type building. More than
                // one theme makes the choice refreshable for 10 premium currency.
                var newThemes = whattoUpgrade.Type.IsDependency()
                    ? MockUtils.GetRandomThemes(playerData)
                    : null;

                var isRefreshable = !newThemes.IsNullOrEmpty() && newThemes.Count > 1;

                var refreshPrice = isRefreshable
                    ? new BKResource()
                    {
                        PremiumCurrency = 10
                    }
                    : BKResource.Zero;

                // Saved before the response is built, so the response reports the persisted state.
                playerData.SavePlayerData();

                return new ServerResponseBuildingUpgrade
                {
                    Result = ServerResponseStatusType.OK,
                    CurrentResources = playerData.PlayerData.Resources.Clone(),
                    Score = playerData.PlayerData.Score,
                    BuildingIndex = quest.BuildingIndexToUpgrade,
                    NewBuildingData = whattoUpgrade.Clone(),
                    NewQuests = playerData.CurrentQuests,
                    BoardExpansionState = newBoardData,
                    NewPlayerTilePosition = playerData.PlayerData.CurrentTile,
                    BoardOwnerScoreDelta = loginSettings.BaseBuildingScore,
                    ThemeSelectionList = newThemes,
                    IsSelectionRefreshable = isRefreshable,
                    RefreshPrice = refreshPrice
                };
            }

            return null;
        }

        /// <summary>
        /// Rounds up, so a fraction of a gem costs a whole one.
        /// </summary>
        private static int GetMissingGems(long playerKeys, long priceKeys, float premiumExchangeRatio)
        {
            var missingKeys = priceKeys - playerKeys;
            var ratio = premiumExchangeRatio;
            return (int) Mathf.Ceil(missingKeys / ratio);
        }
    }
}
