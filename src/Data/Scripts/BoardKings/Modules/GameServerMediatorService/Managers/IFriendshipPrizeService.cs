/*
 * Holds the friend-invite prize data with separate signals for its first initialization and for
 * later changes. It also counts prizes of a type, updates claimable prizes, and finds a prize's
 * index by id, which may be null.
 */
using System.Collections.Generic;
using BoardKings.LoginSettings;
using strange.extensions.signal.impl;

namespace BK.FriendConnector
{
	public interface IFriendshipPrizeService
	{
		FriendshipPrizeData PrizeData { get; }

		Signal PrizeDataChanged { get; }

		Signal PrizeDataInitialized { get; }

		void SetNewPrizes(FriendshipPrizeData prizeData);

		int GetPrizeTypeAmount(FriendInvitePrizeType type);

		void UpdateClaimablePrizeData(List<FriendInvitePrize> claimablePrizeData);

		int? GetPrizeIndex(string prizeId);
	}
}
