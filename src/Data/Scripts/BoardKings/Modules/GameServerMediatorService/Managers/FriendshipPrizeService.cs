/*
 * Holds the friendship prize list received at login and tracks each prize's state. Login success
 * stores the data directly and dispatches PrizeDataInitialized, while SetNewPrizes goes through
 * the property setter and dispatches PrizeDataChanged. UpdateClaimablePrizeData reconciles the
 * stored prizes in place against the server's list of claimable ones and dispatches
 * PrizeDataChanged only if a state changed. The query methods count or find prizes by type or id.
 */
using System.Collections.Generic;
using System.Linq;
using BoardKings.Game.Communication;
using BoardKings.Game.Signals;
using BoardKings.LoginSettings;
using strange.extensions.signal.impl;

namespace BK.FriendConnector
{
	public class FriendshipPrizeService : IFriendshipPrizeService
	{
		[Inject]
		public ResponseLoginSuccessSignal ResponseLoginSuccessSignal { get; set; }

		private FriendshipPrizeData _prizeData;

		private Signal _prizeDataChanged = new Signal();
		private Signal _prizeDataInitialized = new Signal();

		[PostConstruct]
		public void Initialize()
		{
			ResponseLoginSuccessSignal.AddListener(OnLoginSuccess);
		}

		public FriendshipPrizeData PrizeData
		{
			get
			{
				return this._prizeData;
			}
			private set
			{
				// Dispatches on every set, even when the same data is assigned again.
				_prizeData = value;
				PrizeDataChanged.Dispatch();
			}
		}

		public void SetNewPrizes(FriendshipPrizeData prizeData)
		{
			this.PrizeData = prizeData;
		}

		public Signal PrizeDataChanged
		{
			get
			{
				return _prizeDataChanged;
			}
		}

		public Signal PrizeDataInitialized
		{
			get
			{
				return this._prizeDataInitialized;
			}
		}

		public int GetPrizeTypeAmount(FriendInvitePrizeType type)
		{
			FriendshipPrizeData friendshipPrizeData = this.PrizeData;
			if (friendshipPrizeData != null && friendshipPrizeData.Prizes != null)
			{
				// Counts prizes of the given type; returns 0 when there is no data or no prize
				// list.
				return friendshipPrizeData.Prizes.Count(prize => prize.Type == type);
			}
			return 0;
		}

		public void UpdateClaimablePrizeData(List<FriendInvitePrize> claimablePrizeData)
		{
			FriendshipPrizeData prizeData = this.PrizeData;
			// Nothing to reconcile without both lists, so it returns without dispatching.
			if (prizeData == null || prizeData.Prizes == null || claimablePrizeData == null)
			{
				return;
			}

			List<FriendInvitePrize> currentPrizes = prizeData.Prizes;
			bool prizesChanged = false;

			// Matches by prize id. Example: stored p1 Available and p2 Claimable, claimable list
			// [p1]: p1 becomes Claimable and takes the claimable entry's player, and p2 becomes
			// Claimed. Claimable ids with no stored prize are ignored.
			for (int prizeIndex = 0; prizeIndex < currentPrizes.Count; ++prizeIndex)
			{
				FriendInvitePrize claimablePrize = claimablePrizeData.Find(prize => prize.Id == currentPrizes[prizeIndex].Id);

				if (claimablePrize != null)
				{
					if (currentPrizes[prizeIndex].Type != FriendInvitePrizeType.Claimable)
					{
						currentPrizes[prizeIndex].Type = FriendInvitePrizeType.Claimable;
						currentPrizes[prizeIndex].Player = claimablePrize.Player;
						prizesChanged = true;
					}
				}
				else
				{
					if (currentPrizes[prizeIndex].Type == FriendInvitePrizeType.Claimable)
					{
						currentPrizes[prizeIndex].Type = FriendInvitePrizeType.Claimed;
						prizesChanged = true;
					}
				}
			}

			if (prizesChanged)
			{
				PrizeDataChanged.Dispatch();
			}
		}

		private void OnLoginSuccess(ServerResponseLogin serverLoginData)
		{
			if (serverLoginData != null && serverLoginData.FriendshipPrizeData != null)
			{
				// Skips the setter, so login fires only PrizeDataInitialized, not
				// PrizeDataChanged.
				this._prizeData = serverLoginData.FriendshipPrizeData;
				PrizeDataInitialized.Dispatch();
			}
		}

		public int? GetPrizeIndex(string prizeId)
		{
			int? result;
			// Returns null when there is no data or the list is empty; otherwise FindIndex gives
			// -1 for an unknown id.
			if (this.PrizeData == null || this.PrizeData.Prizes.Count == 0)
			{
				result = null;
			}
			else
			{
				result = new int?(this.PrizeData.Prizes.FindIndex(prize => prize.Id == prizeId));
			}
			return result;
		}

		public FriendInvitePrize GetNextPrize()
		{
			if (this.PrizeData == null || this.PrizeData.Prizes.Count == 0)
			{
				return null;
			}
			// Returns the first Available prize in list order, or null if there is none.
			return this.PrizeData.Prizes.Find(prize => prize.Type == FriendInvitePrizeType.Available);
		}

		public int GetClaimablePrizesCount()
		{
			if (this.PrizeData == null)
			{
				return 0;
			}
			// Counts prizes waiting to be claimed; 0 when there is no data.
			return this.PrizeData.Prizes.Count(prize => prize.Type == FriendInvitePrizeType.Claimable);
		}
	}
}
