/*
 * Fills a FullStateServerRequest with hashes of the client's current board, resources, quests and
 * remote tiles, plus the player position. Each part is written out as a delimited string built
 * from the injected models and passed to HashingUtils.HashString. A part with no data gets a null
 * hash instead. FillHashes is the only public entry point, and it reads every injected model, so
 * injection must be complete before it is called.
 */
using System;
using System.Text;
using System.Collections.Generic;
using BoardKings.Building;
using BoardKings.Economy;
using System.Linq;
using BoardKings.Board;
using BoardKings.Board.Data;
using BoardKings.Mingleboard.Data;
using BoardKings.Player;
using BoardKings.Quests;
using UnityEngine;

namespace BoardKings.Game.Communication.Fake
{
	public class FullStateRequestHasher : IFullStateRequestHasher
	{
		[Inject]
		public IBoardModel BoardModel { get; private set; }

		[Inject]
		public IPlayerModel PlayerModel { get; private set; }

		[Inject]
		public IResourcesModel ResourcesModel { get; set; }

		[Inject]
		public IQuestModel QuestModel { get; private set; }

		public bool ShouldSendBoardHash { get; set; }

		/// <summary>
		/// Defaults to true; set it to false to leave BoardHash untouched.
		/// </summary>
		public FullStateRequestHasher()
		{
			ShouldSendBoardHash = true;
		}

		/// <summary>
		/// A null request does nothing. The remote tiles hash is written only when the board is not
		/// the player's own, and the position only when the player model is initialized. Otherwise
		/// those fields keep whatever value they already had, which is null and 0 on a new request.
		/// </summary>
		public void FillHashes(FullStateServerRequest request)
		{
			if (request == null)
			{
				return;
			}

			if (ShouldSendBoardHash)
			{
				request.BoardHash = GetBoardHash();
			}
			request.ResourcesHash = GetResourcesHash();
			request.QuestsHash = GetQuestsHash();
			if (!BoardModel.IsOwnBoard)
			{
				request.RemoteTilesHash = GetRemoteTilesHash();
			}
			if (PlayerModel.IsInitialized)
			{
				request.PlayerPosition = PlayerModel.CurrentOnBoardIndex;
            }
		}

		private string GetBoardHash()
		{
			BoardData boardData = BoardModel.BoardData;
			if (boardData == null)
			{
				return null;
			}

			string boardDataString = boardData.GetDataString();
            return HashingUtils.HashString(boardDataString);
        }

        /// <summary>
        /// Tile strings are concatenated in list order, so the same tiles in a different order give
        /// a different hash.
        /// </summary>
        private string GetRemoteTilesHash()
        {
            IList<RemotePathTileData> remoteTiles = BoardModel.CurrenMingleTileTypeDistribution;
            if (remoteTiles == null)
			{
				return null;
			}

            StringBuilder remoteTilesStringBuilder = new StringBuilder();
			foreach (RemotePathTileData remoteTileData in remoteTiles)
            {
                remoteTilesStringBuilder.Append(GetRemoteTileString(remoteTileData));
            }

			return HashingUtils.HashString(remoteTilesStringBuilder.ToString());
        }

        /// <summary>
        /// The hash depends on the iteration order of the quest data. A null quest yields a null
        /// string, which StringBuilder.Append skips.
        /// </summary>
        private string GetQuestsHash()
        {
            if (!QuestModel.HasQuestData)
			{
				return null;
			}

            StringBuilder quests = new StringBuilder();
            foreach (BuildingUpgradeData quest in QuestModel.IterateBuildingUpgradeData())
            {
                quests.Append(GetQuestString(quest));
            }

			return HashingUtils.HashString(quests.ToString());
        }

        /// <summary>
        /// Hashes a clone of the real player resources and returns null while the model is missing
        /// or uninitialized.
        /// </summary>
        private string GetResourcesHash()
        {
			if (ResourcesModel == null || !ResourcesModel.IsInitialized)
            {
                return null;
            }

            BKResource resources = ResourcesModel.GetRealPlayerResourcesClone();
            string resourcesStr = GetBKResourcesString(resources);

            return HashingUtils.HashString(resourcesStr);
        }

        /// <summary>
        /// A tile of type 2 linked to building 5 becomes "&amp;2,5&amp;".
        /// </summary>
        private static string GetRemoteTileString(RemotePathTileData remoteTileData)
        {
            return string.Format("&{0},{1}&", (int)remoteTileData.Type, remoteTileData.LinkedBuildingIndex);
        }

        /// <summary>
        /// The full gem price is included only when one exists and the player cannot afford the
        /// regular price. A change in affordability alone therefore changes the quest hash.
        /// </summary>
        private string GetQuestString(BuildingUpgradeData quest)
        {
            if (quest == null)
            {
                return null;
            }

            return string.Format("${0},{1},{2},{3},{4},{5},{6},{7}$",
                                 quest.BuildingIndexToUpgrade,
                                 quest.BuildingIndexToUpgrade,
                                 GetBKResourcesString(quest.Price),
                                 quest.FullGemPrice != null && !ResourcesModel.CanPlayerAffordResource(quest.Price) ? GetBKResourcesString(quest.FullGemPrice.Value) : string.Empty,
                                 (int)quest.QuestType,
                                 (int)quest.State,
                                 quest.CurrentProgress,
                                 quest.TargetProgress);
        }

        /// <summary>
        /// Cash 100, Keys 3, Energy 50 and PremiumCurrency 7 give "[100,3,50,7]"; the field order
        /// is fixed.
        /// </summary>
        private string GetBKResourcesString(BKResource resource)
        {
            return string.Format("[{0},{1},{2},{3}]", resource.Cash, resource.Keys, resource.Energy, resource.PremiumCurrency);
        }
    }
}
