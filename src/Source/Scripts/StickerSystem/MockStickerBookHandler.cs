/*
 * Stands in for the server's sticker-book endpoints during local play, building response objects
 * from a MockStickerBookConfiguration and the local player data. Login resets the player's
 * sticker-pack tiles and may place new ones. Dice throws then roll for a random pack, reward
 * landing on one of those tiles (which removes it and refills the board), and reward sticker-pack
 * cards. Claim-prize and exchange calls read the client's sticker-book model to work out gains,
 * and claim-prize adds them to the player's resources. Sticker ids in every generated pack come
 * from a random set of the config's active album.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BoardKings.Building;
using BoardKings.Cards;
using BoardKings.Dice.Communication;
using BoardKings.Economy;
using BoardKings.GUI.ResourceChangeIndicator;
using BoardKings.Game.Communication;
using BoardKings.Game.ServerMock.Server;
using BoardKings.GUI.StickerBook.Model;
using BoardKings.Landmarks.Data;
using BoardKings.Multipliers;
using BoardKings.Path.Data;
using BoardKings.Player;
using BoardKings.Services;
using BoardKings.StickerSystem.Communication;
using BoardKings.StickerSystem.Services;
using MideRel.Extensions;
using StickerSystem.Data;
using StickerSystem.Services;
using UnityEngine;
using Random = UnityEngine.Random;
using IStickerBookDuplicatesModel = StickerSystem.Services.IStickerBookDuplicatesModel;

namespace BoardKings.StickerSystem
{
    /// <summary>
    /// Mock static handler is used when accessing the server locally, and must simulate the server responses as if the server response
    /// </summary>
    public static class MockStickerBookHandler
    {
        #region Mocked Responses from Server - Imitating the static behavior on the server

        /// <summary>
        /// Tops up the list of pack tiles on the player's own board to
        /// config.PackItemsPerLocalBoard and returns that same stored list, not a copy. Each
        /// attempt picks a random tile index and keeps it only if its linked building is of type
        /// Path and the tile is not already listed. At most 20 attempts are made, so fewer tiles
        /// than the target may be placed.
        /// </summary>
        public static List<int> GenerateBoardPackItems(MockStickerBookConfiguration config, MockServerPlayerData playerData)
        {
            if (!config.Active || config.IsHidden)
            {
                // An inactive or hidden book places nothing and leaves the stored tiles untouched.
                return new List<int>();
            }

            var totalSpawned = 0;
            var failsafe = 0;
            int targetAmount = config.PackItemsPerLocalBoard;
            // Only the shortfall is spawned. With a target of 5 and 2 tiles already stored, 3 more
            // are sought; with 5 or more stored the loop does not run.
            int allowedAmountToBeSpawned = Mathf.Min(targetAmount, targetAmount - playerData.LocalStickerPackTiles.Count);
            while (totalSpawned < allowedAmountToBeSpawned && failsafe < 20)
            {
                // Failed picks count too, so a board with few free Path tiles stops after 20 tries
                // instead of looping forever.
                failsafe++;
                int randomTile = Random.Range(0, playerData.BoardData.Tiles.Count);
                PathTileData tileData = playerData.BoardData.Tiles[randomTile];
                // Tile indices are what get stored, but whether a tile qualifies depends on the
                // building it links to.
                BuildingData buildingData = playerData.BoardData.Buildings[tileData.LinkedBuildingIndex];

                if (buildingData.Type == BuildingType.Path && !playerData.LocalStickerPackTiles.Contains(randomTile))
                {
                    playerData.LocalStickerPackTiles.Add(randomTile);
                    totalSpawned++;
                }
            }

            return playerData.LocalStickerPackTiles;
        }

        /// <summary>
        /// Answers the login request; an inactive config returns InvalidRequest and changes
        /// nothing.
        /// </summary>
        public static ServerResponseCollectiblesLogin StickerBookLogin(
            ServerRequestCollectiblesLogin request,
            MockStickerBookConfiguration config,
            MockServerPlayerData playerData,
            bool isOnOwnBoard)
        {
            if (!config.Active)
            {
                return new ServerResponseCollectiblesLogin()
                {
                    Result = ServerResponseStatusType.InvalidRequest
                };
            }

            config.MakeRandomPrizes();

            // Tiles from any earlier login are discarded here, so when the player is on their own
            // board GenerateBoardPackItems starts from an empty list.
            playerData.LocalStickerPackTiles = new List<int>();

            // ToDictionary throws on a repeated MultiplierId, so each multiplier may map to only
            // one style.
            var normalizedMultipliersToStylesMap = config.PackStyleByMultipliersMap.ToDictionary(item => item.MultiplierId, item => item.StyleId);

            // Pack locations are generated only on the player's own board; elsewhere the field is
            // null and the tile list stays empty.
            return new ServerResponseCollectiblesLogin
            {
                Book = config.Book,
                IsHidden = config.IsHidden,
                StarsToResourcesMap = config.StarsConversionMap.GetNormalizedMap(),
                TradeLockRemainingTimeInSec = config.TradeLockTimeWindow,
                IsFTUE = config.FTUE,
                Triggers = config.Triggers,
                LevelUpRewardPackStyleId = config.LevelUpRewardPackStyleId,
                MultiplierToPackStyleMap = normalizedMultipliersToStylesMap,
                LocalRewardPackLocations = isOnOwnBoard ? GenerateBoardPackItems(config, playerData) : null,
                Result = ServerResponseStatusType.OK,
            };
        }

        /// <summary>
        /// Pays out an album or set prize. A request naming neither is routed to the mini-game
        /// prize when it carries a sticker id, and is rejected otherwise.
        /// </summary>
        public static ServerResponseCollectiblesClaimPrize StickerBookClaimPrize(
            ServerRequestCollectiblesClaimPrize request,
            MockStickerBookConfiguration config,
            IStickerBookModel stickerBookModel,
            PlayerData playerData)
        {
            if (request.AlbumIdToCollect.IsNullOrEmpty() && request.SetIdToCollect.IsNullOrEmpty())
            {
                if (!request.StickerId.IsNullOrEmpty())
                {
                    return StickerBookClaimMiniGamePrize(request, config, stickerBookModel, playerData);
                }

                return new ServerResponseCollectiblesClaimPrize
                {
	                Result = ServerResponseStatusType.InvalidRequest,
                };
            }

            BKResource gainedResources = BKResource.Zero;
            LandmarkData gainedLandmark = null;

            // When both ids are present, the album wins and the set id is ignored.
            if (!request.AlbumIdToCollect.IsNullOrEmpty())
            {
	            StickerAlbumViewModel album = stickerBookModel.Map.GetAlbumById(request.AlbumIdToCollect);
	            gainedResources = album.Definition.AlbumPrizeResources;
	            // The album definition only decides whether a landmark is granted; the granted id
	            // always comes from config.RewardLandmarkId.
	            gainedLandmark = album.Definition.AlbumPrizeLandmarkId != null
		            ? new LandmarkData { Id = config.RewardLandmarkId }
		            : null;
            }
            else if (!request.SetIdToCollect.IsNullOrEmpty())
            {
	            StickerSetViewModel set = stickerBookModel.Map.GetSetById(request.SetIdToCollect);
	            gainedResources = set.Definition.SetPrizeResources;
            }

            // The gain is credited to the player data here as well as being reported in the
            // response.
            playerData.Resources += gainedResources;

            return new ServerResponseCollectiblesClaimPrize
            {
                Result = ServerResponseStatusType.OK,
                GainedResources = gainedResources,
                GainedLandmark = gainedLandmark,
            };
        }

        /// <summary>
        /// Grants a fixed bundle of 100 keys, 50 energy and 50 premium currency for any non-empty
        /// sticker id. It also adds whatever GenerateStickerPacks rolls under the LayoutTransition
        /// source.
        /// </summary>
        public static ServerResponseCollectiblesClaimPrize StickerBookClaimMiniGamePrize(
            ServerRequestCollectiblesClaimPrize request,
            MockStickerBookConfiguration config,
            IStickerBookModel stickerBookModel,
            PlayerData playerData)
        {
	        if (request.StickerId.IsNullOrEmpty())
	        {
		        return new ServerResponseCollectiblesClaimPrize
		        {
			        Result = ServerResponseStatusType.InvalidRequest
		        };
	        }

            var gainedResources = new BKResource
            {
	            Keys = 100,
	            Energy = 50,
	            PremiumCurrency = 50
            };
            playerData.Resources += gainedResources;

            return new ServerResponseCollectiblesClaimPrize
            {
                Result = ServerResponseStatusType.OK,
                GainedResources = gainedResources,
                Stickers = GenerateStickerPacks(config, CollectiblesTriggerType.LayoutTransition, "RandomLevel"),
	            CopsPositions =  new List<byte>{0x01, 0x02, 0x03}
            };
        }


        /// <summary>
        /// Converts duplicate stickers into a tier's resources. The response is OK whenever
        /// validation passes; if no valid conversion exists, it carries zero resources and an empty
        /// sticker map, so nothing is gained or removed.
        /// </summary>
        public static ServerResponseCollectiblesExchange StickerBookExchangeStickers(
            ServerRequestCollectiblesExchange request,
            MockStickerBookConfiguration config,
            IStickerBookModel stickerBookModel,
            IStickerBookDuplicatesModel duplicatesModel)
        {
            bool isInvalidExchangePassedByServer = !IsValidExchangeRequest(request, stickerBookModel);
            if (isInvalidExchangePassedByServer)
            {
                return new ServerResponseCollectiblesExchange
                {
                    Result = ServerResponseStatusType.InvalidRequest
                };
            }

            BKResource gainedResources = BKResource.Zero;

            Dictionary<string, int> stickerLeftAmountMap = new Dictionary<string, int>();

            // Expands the id-to-count map into one definition per copy, so {A001: 3, A002: 1}
            // becomes four definitions, three of them A001's.
            List<StickerDefinition> requestedStickersDefinitions = request.StickerIdsToExchange
                .SelectMany(stickerPair =>
                {
                    StickerDefinition definition = stickerBookModel.Map.GetStickerById(stickerPair.Key).Definition;
                    return Enumerable.Repeat(definition, stickerPair.Value);
                })
                .ToList();

            StickerStarsConversionResult conversionResult = duplicatesModel.GetBestPossibleConversionForStickers(requestedStickersDefinitions);

            // If got back an invalid conversion result - the entire exchange is invalid (nothing will be received/removed)
            if (!conversionResult.IsInvalidResult)
            {
                // E.g. Needs to convert to T3 with 6 stars => stickerAmountsToConvert = [A001 -> x3, A002 -> x1, A003 -> x1, A004 -> x1]
                foreach (KeyValuePair<string, int> pair in conversionResult.StickerAmountsByIdMap)
                {
                    var stickerId = pair.Key;

                    // left = owned - toConvert
                    int amountLeftToStayWith = request.StickerIdsToExchange[stickerId] - conversionResult.StickerAmountsByIdMap[stickerId];
                    // Only stickers that take part in the conversion get an entry. With A001 owned
                    // x4 and converted x3, the entry is A001 -> 1.
                    stickerLeftAmountMap[stickerId] = amountLeftToStayWith;
                }

                // The gain is the chosen tier's resource as a whole.
                gainedResources = conversionResult.Tier.Resource;
            }

            // TradeLockRemainingTimeInSec is sent even when nothing was converted.
            return new ServerResponseCollectiblesExchange
            {
                Result = ServerResponseStatusType.OK,
                GainedResources = gainedResources,
                StickerIdsLeft = stickerLeftAmountMap,
                TradeLockRemainingTimeInSec = config.TradeLockTimeWindow
            };
        }

        /// <summary>
        /// Refreshes pack tiles after the player returns to their board. It does nothing unless the
        /// config is active and an album is in the Active state. During the tutorial it sends null
        /// locations without touching the stored tiles.
        /// </summary>
        public static void HandleGoBackFromMingleResponse(ServerResponseAttackThrowDice responseData, MockStickerBookConfiguration config, MockServerPlayerData playerData)
        {
            // only when active and there is an active album
            StickerAlbumDefinition activeAlbum = config.Book.Albums.FirstOrDefault(album => album.State == StickerAlbumStateType.Active);

            if (!config.Active || activeAlbum == null)
            {
                return;
            }

            responseData.LocalRewardPackLocations = playerData.PlayerData.IsOnTutorial ? null : GenerateBoardPackItems(config, playerData);
        }

        /// <summary>
        /// Adds sticker rewards to a dice-throw response from three independent sources: a random
        /// roll, landing on a stored pack tile, and a sticker-pack card. With an inactive config or
        /// no active album, it returns before Stickers is set.
        /// </summary>
        public static void HandleThrowDiceResponse(
            ServerRequestThrowDice request,
            ServerResponseDiceThrow responseData,
            MockStickerBookConfiguration config,
            MockServerPlayerData playerData,
            IMultiplierService multiplierService)
        {
            // only when active and there is an active album
            StickerAlbumDefinition activeAlbum =
                config.Book.Albums.FirstOrDefault(album => album.State == StickerAlbumStateType.Active);

            if (!config.Active || activeAlbum == null)
            {
                return;
            }

            // Turns a trigger into a pack of StickerAmount random ids from the active album and
            // appends it to responseData.Stickers, which must be assigned before the first call.
            Action<StickerTriggerAction> appendTrigger = triggerAction =>
            {
                var pack = new StickerPack();
                pack.StickerIds = new List<string>();
                for (var i = 0; i < triggerAction.StickerAmount; i++)
                {
                    var id = GetRandomStickerId(config);
                    pack.StickerIds.Add(id);
                }

                pack.Source = triggerAction.Source;
                pack.TriggerName = triggerAction.Name;
                pack.StyleId = triggerAction.StyleId;
                pack.TriggerAssetId = triggerAction.AssetId;
                pack.TriggerDescription = triggerAction.Description;

                responseData.Stickers.Add(pack);
            };


            // Replaces any earlier list so each throw reports only its own packs; appendTrigger,
            // defined above, writes into this list.
            responseData.Stickers = new List<StickerPack>();
            // Random.Range with floats includes both ends, so a probability of 0.3 fires for
            // roughly 30% of throws and a probability of 1 always fires.
            var rollTrigger = Random.Range(0f, 1f) <= config.StickerRewardProbability;
            if (rollTrigger)
            {
                var totalAmount = config.StickerRewardAmount;
                // The roll pack gets a random style half the time and none otherwise, and its name
                // uses the service's current multiplier rather than the request's.
                var rollAction = new StickerTriggerAction
	            {
		            StickerAmount = totalAmount,
		            AssetId = "Roll",
		            Description = "For Rolling The Dice",
		            Source = CollectiblesTriggerType.Roll,
		            StyleId = Random.Range(0f, 1f) > 0.5f ? MockStickerBookConfiguration.STYLES.GetRandom<string>() : null,
		            Name = $"Roll_x{multiplierService.CurrentMultiplier.Multiplier}"
	            };
	            appendTrigger(rollAction);
            }

            // Style and multiplier for the tile and card packs follow the request's MultiplierId.
            // An unknown id, or one with no mapped style, falls back to "Basic", and an unknown id
            // also keeps a multiplier of 1.
            var multiplierSetting = multiplierService.MultiplierSettings.Find(setting => setting.MultiplierId == request.MultiplierId);
            var styleId = "Basic";
            var multiplier = 1;
            if (multiplierSetting != null)
            {
	            styleId = config.GetPackStyleIdForMultiplierId(multiplierSetting.MultiplierId) ?? "Basic";
	            multiplier = multiplierSetting.Multiplier;
            }

            // NewPosition is compared with the stored tile indices. A hit consumes the tile, pays
            // a pack and then refills the board, so with a target of 5 the list drops to 4 and one
            // new tile is sought.
            if (playerData.LocalStickerPackTiles.Contains(responseData.NewPosition))
            {
                playerData.LocalStickerPackTiles.Remove(responseData.NewPosition);
                var amount = config.StickerRewardAmount;
                var packOnTileAction = new StickerTriggerAction
	            {
		            StickerAmount = amount,
		            AssetId = "Tile",
		            Description = "For Landing On Pack",
		            Source = CollectiblesTriggerType.PackOnLocalTile,
		            StyleId = styleId,
		            Name = $"PackOnTile_x{multiplier}"
	            };

	            appendTrigger(packOnTileAction);

                // The refilled list is sent only when a tile was consumed; otherwise
                // LocalRewardPackLocations is left unchanged here.
                responseData.LocalRewardPackLocations = GenerateBoardPackItems(config, playerData);
            }

            // A sticker-pack card pays independently of the other two sources, so one throw can
            // add up to three packs.
            if (responseData.Card != null && responseData.Card.Type == CardType.StickerPack)
            {
                int amount = config.StickerRewardAmount;
                StickerTriggerAction cardAction = new StickerTriggerAction
                {
                    StickerAmount = amount,
                    AssetId = "Card",
                    Description = "FROM THE CARD DECK",
                    Source = CollectiblesTriggerType.Card,
                    StyleId = styleId,
                    Name = $"CardTile_x{multiplier}"
                };

                appendTrigger(cardAction);
            }
        }

        #endregion

        #region Sticker Generation

        /// <summary>
        /// Returns zero or one pack. The probability roll decides whether any pack is made, and
        /// config.StickerRewardAmount random ids then fill it.
        /// </summary>
        public static List<StickerPack> GenerateStickerPacks(MockStickerBookConfiguration config, CollectiblesTriggerType source, string triggerName)
        {
            var stickerPacks = new List<StickerPack>();
            var packTrigger = Random.Range(0f, 1f) <= config.StickerRewardProbability;
            if (!packTrigger)
            {
                return stickerPacks;
            }

            var pack = new StickerPack
            {
                StickerIds = new List<string>(),
                Source = source,
                TriggerName = triggerName
            };

            int totalAmount = config.StickerRewardAmount;
            for (var i = 0; i < totalAmount; i++)
            {
                var id = GetRandomStickerId(config);
                pack.StickerIds.Add(id);
            }

            // Half of the packs get a random style from STYLES; the rest keep a null style.
            pack.StyleId = Random.Range(0f, 1f) > 0.5f ? MockStickerBookConfiguration.STYLES.GetRandom<string>() : null;

            // Sources without a case, such as LayoutTransition from the mini-game prize, leave
            // TriggerAssetId and TriggerDescription unset.
            switch (source)
            {
                case CollectiblesTriggerType.BuyVendingMachineBox:
                    pack.TriggerAssetId = "VendingMachine";
                    pack.TriggerDescription = "For Buying A Box";
                    break;
                case CollectiblesTriggerType.Purchase:
                    pack.TriggerAssetId = "Store";
                    pack.TriggerDescription = "For Buying From Shop";
                    break;
                case CollectiblesTriggerType.SpecificLevelUp:
                case CollectiblesTriggerType.EveryXLevels:
                case CollectiblesTriggerType.RandomLevelUp:
                    pack.TriggerAssetId = "LevelUp";
                    pack.TriggerDescription = "For Leveling Up";
                    break;
                case CollectiblesTriggerType.Roll:
                    pack.TriggerAssetId = "Roll";
                    pack.TriggerDescription = "For Rolling The Dice";
                    break;
            }

            stickerPacks.Add(pack);

            return stickerPacks;
        }

        /// <summary>
        /// Picks a random set, then a random sticker within it, so stickers in small sets come up
        /// more often than those in large ones. The integer Random.Range excludes its upper bound,
        /// which keeps both indices in range. An active album must exist; the dice handlers check
        /// this before reaching here.
        /// </summary>
        private static string GetRandomStickerId(MockStickerBookConfiguration config)
        {
            // Generating Sticker ID from Active Album
            StickerAlbumDefinition activeAlbum = config.Book.Albums.FirstOrDefault(album => album.State == StickerAlbumStateType.Active);
            
            StickerSetDefinition set = activeAlbum.Sets[Random.Range(0, activeAlbum.Sets.Count)];
            StickerDefinition def = set.Stickers[Random.Range(0, set.Stickers.Count)];
            return def.StickerId;
        }

        #endregion

        #region Validations

        /// <summary>
        /// Accepts the exchange only when every sticker id resolves to an album whose id equals
        /// request.AlbumId. An empty request, or the first id that fails, gives false.
        /// </summary>
        private static bool IsValidExchangeRequest(ServerRequestCollectiblesExchange request, IStickerBookModel stickerBookModel)
        {
            if (request.StickerIdsToExchange.IsNullOrEmpty())
            {
                return false;
            }

            bool isValid = true;

            foreach (string id in request.StickerIdsToExchange.Keys)
            {
                StickerAlbumViewModel album = stickerBookModel.Map.GetAlbumOfASticker(id);
                if (album == null)
                {
                    isValid = false;
                    break;
                }

                if (album.Definition.AlbumId == request.AlbumId)
                {
                    continue;
                }

                isValid = false;
                break;
            }

            return isValid;
        }

        #endregion

        #region Internal Data Accessories

        /// <summary>
        /// Carries one reward source's settings into appendTrigger, which copies each field onto
        /// the new pack.
        /// </summary>
        public class StickerTriggerAction
        {
            public int StickerAmount;
            public CollectiblesTriggerType Source;
            public string Name;
            public string StyleId;
            public string AssetId;
            public string Description;
        }

        #endregion
    }
}
