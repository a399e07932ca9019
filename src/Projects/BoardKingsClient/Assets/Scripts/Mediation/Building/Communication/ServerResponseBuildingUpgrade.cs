/*
 * Server reply to a building upgrade. It carries the new building state, replacement quests, the
 * absolute score and score delta, an optional expanded board, player tile and energy cap, and
 * theme, shop and rating fields. Current resources come from the base response type.
 */
namespace BoardKings.Building
{
	using System.Collections.Generic;

	using Board.Data;
	using Game.Communication;
	using Shop;

	public class ServerResponseBuildingUpgrade : BaseServerPlayerResourceResponse
	{
		public BuildingData NewBuildingData { get; set; }
		
		public short BuildingIndex { get; set; }

		public List<BuildingUpgradeData> NewQuests { get; set; }

		public int Score { get; set; }
		
		/// <summary>
		/// Non-null only when the upgrade expands the board; the success command then runs the
		/// expansion animation chain.
		/// </summary>
		public BoardData BoardExpansionState { get; set; }
		
		public byte? NewPlayerTilePosition { get; set; }

		public int BoardOwnerScoreDelta { get; set; }

		public PremiumShopData CurrentPremiumShop { get; set; }

		public int? MaxEnergy { get; set; }

		public Dictionary<string, object> AnalyticsProperties { get; set; }

		public bool EndGameReached { get; set; }

		public bool? ShowLandmarkIcon { get; set; }
		
		public List<byte> ThemeSelectionList { get; set; }
		
		public bool IsSelectionRefreshable { get; set; }
		
		public Economy.BKResource RefreshPrice { get; set; }
		
		public int? NextThemeUnlockScore { get; set; }

		public int RateUsNumberOfStarsForThankYou { get; set; }

		public bool RateUsSkipThankYou { get; set; }


		/// <summary>
		/// Returns an empty string when NewBuildingData is null. Otherwise it gives one line with
		/// building id, level, cash, keys and score.
		/// </summary>
		public override string ToString()
		{
			if (NewBuildingData == null)
				return string.Empty;

			return "BuildingId:" + BuildingIndex
				+ " BuildingLevel:" + NewBuildingData.Level
				+ " PlayerCash:" + CurrentResources.Cash
				+ " PlayerKeys:" + CurrentResources.Keys
				+ " PlayerScore:" + Score;
		}
	}
}
