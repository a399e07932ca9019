using System.Collections.Generic;
using System.Linq;
using BoardKings.Building;
using BoardKings.Economy;
using BoardKings.Layouts;

namespace BoardKings.Game.ServerMock.Server
{
	/// <summary>
	/// The mock server's answers to the layout's end (LayoutQuestService): the quest items bought with gems complete the saved
	/// player's new-layout quest; the transition leaves that quest behind and lands the player on the mock's one board at its
	/// first tile, with no prizes or dice on the way.
	/// </summary>
	public partial class MockServer
	{
		public virtual ServerResponseBuyQuestItems MockBuyQuestItems(ServerRequestBuyQuestItems request)
		{
			_playerData = MockServerPlayerData.GetPlayerData(GetDefaultPlayerSaveId());
			BuildingUpgradeData layoutQuest = _playerData.CurrentQuests == null ? null : _playerData.CurrentQuests.FirstOrDefault(quest => quest.QuestType == QuestType.NewLayout);
			_playerData.PlayerData.Resources.PremiumCurrency -= request.ExpectedPrice;
			if (layoutQuest != null)
			{
				layoutQuest.QuestItemsBalance = layoutQuest.QuestItemsRequired;
			}
			_playerData.SavePlayerData();

			var response = this.CreateOkResponse<ServerResponseBuyQuestItems>();
			response.CurrentResources = _playerData.PlayerData.Resources;
			response.NewQuestItemBalance = layoutQuest == null ? 0 : layoutQuest.QuestItemsBalance;
			return response;
		}

		public virtual ServerResponseLayoutTransition MockLayoutTransition(ServerRequestLayoutTransition request)
		{
			_playerData = MockServerPlayerData.GetPlayerData(GetDefaultPlayerSaveId());
			if (_playerData.CurrentQuests != null)
			{
				_playerData.CurrentQuests.RemoveAll(quest => quest.QuestType == QuestType.NewLayout);
			}
			_playerData.PlayerData.CurrentTile = 0;
			_playerData.SavePlayerData();

			var response = this.CreateOkResponse<ServerResponseLayoutTransition>();
			response.CurrentResources = _playerData.PlayerData.Resources;
			response.BoardExpansionState = _playerData.BoardData.Clone();
			response.NewPlayerTilePosition = 0;
			response.NewQuests = _playerData.CurrentQuests;
			response.PLevel = BuildingUtils.GetProgressionLevel(_playerData.BoardData);
			response.Score = _playerData.PlayerData.Score;
			response.StartLayoutAvailablePrizes = new List<BKResource>();
			response.ThrowDiceResults = new List<byte>();
			return response;
		}
	}
}
