using System.Collections.Generic;
using System.Linq;
using BoardKings.Building;
using BoardKings.Building.Communication;
using BoardKings.Economy;
using BoardKings.Game.Communication;
using BoardKings.Quests;
using BoardKings.Timing;
using Police.Communication;

namespace BoardKings.Game.ServerMock.Server
{
    /// <summary>
    /// The mock server's quest answers that MockServer lacks: the police station's cop offer (the landing quest "cop"), which a
    /// landing on the station offers at the price that the answer to its purchase names for the next cop; the quick recovery
    /// of a building's quest (its timer starts now); and the police refresh offer (the cops back to the board's full count; its answer names the new cops' tiles).
    /// </summary>
    public partial class MockServer
    {
        private const int MAX_COPS_ON_BOARD = 4;
        // the gems of the police chief's offer (buypolicerefreshoffer) that the login offers
        private const int COP_OFFER_PRICE = 20;

        private static LandingQuest PoliceLandingQuest()
        {
            return new LandingQuest { LandedBuildingType = BuildingType.Police, Price = new BKResource { PremiumCurrency = 300 } };
        }

        public virtual ServerResponseStartQuickRecovery MockStartQuickRecovery(ServerRequestStartQuickRecovery request)
        {
            _playerData = MockServerPlayerData.GetPlayerData(GetDefaultPlayerSaveId());
            var quest = _playerData.CurrentQuests.First(data => data.BuildingIndexToUpgrade == request.BuildingIndexToUpgrade);
            quest.QuestType = QuestType.QuickRecovery;
            quest.QuickRecoveryStartedTimeStamp = TimestampUtil.GetCurrentTimestampInTicks();
            _playerData.SavePlayerData();

            var response = this.CreateOkResponse<ServerResponseStartQuickRecovery>();
            response.QuickRecoveryStartedTimeStamp = quest.QuickRecoveryStartedTimeStamp;
            return response;
        }

        public virtual ServerResponseBuyPoliceRefreshOffer MockBuyPoliceRefreshOffer(ServerRequestBuyPoliceRefreshOffer request)
        {
            _playerData = MockServerPlayerData.GetPlayerData(GetDefaultPlayerSaveId());
            _playerData.PlayerData.Resources -= new BKResource { PremiumCurrency = request.ExpectedPrice };
            var copsPositions = new List<byte>();
            while (_playerData.CopsOnBoardAmount < MAX_COPS_ON_BOARD)
            {
                copsPositions.Add(GetNewCopsIndex().Value);
            }
            _playerData.SavePlayerData();

            var response = this.CreateOkResponse<ServerResponseBuyPoliceRefreshOffer>();
            response.CurrentResources = _playerData.PlayerData.Resources.Clone();
            response.CopsPositions = copsPositions;
            response.CopOfferPrice = request.ExpectedPrice;
            return response;
        }
    }
}
