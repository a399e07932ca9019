/*
 * Player resource store that exposes Keys, Energy and PremiumCurrency next to their Real
 * counterparts, plus ideal and current income. It is seeded from player data and changed by
 * setters, whole-resource updates or deltas, and it has a start and stop pair for continuous
 * updating.
 */
using BoardKings.Player;
using System;

namespace BoardKings.Economy
{
	public interface IResourcesModel
	{
		bool LockVisualUpdate { get; set; }
		bool IsInitialized { get; }
		/// <summary>
		/// Keys is a long, while Energy and PremiumCurrency are ints.
		/// </summary>
		long Keys { get; }
		int Energy { get; }
		int PremiumCurrency { get; }
		long RealKeys { get; }
		int RealEnergy { get; }
		int RealPremiumCurrency { get; }

		BKResource IdealIncome { get; }
		BKResource CurrentIncome { get; }

		void InitPlayerResources(PlayerData playerData);
		void StartUpdatingResourcesContinuously(BKResource currentResources);
		/// <summary>
		/// Both incomes are nullable, so a caller can pass only one of them.
		/// </summary>
		void UpdateIncome(Nullable<BKResource> currentIncome, Nullable<BKResource> idealIncome);

		BKResource GetPlayerResourcesClone();
		BKResource GetRealPlayerResourcesClone();

		void SetPlayerResources(BKResource resources);
		/// <summary>
		/// In calls made through this interface, silentUpdate is false whenever it is omitted, here
		/// and in SetKeys and SetPremium.
		/// </summary>
		void SetEnergy(int energy, bool silentUpdate = false);
		void SetKeys(long keys, bool silentUpdate = false);
		void SetPremium(int premium, bool silentUpdate = false);

		bool CanPlayerAffordResource(BKResource price);

		void UpdateResourceModel(BKResource resources);
		void ModifyResourcesVisualy();
		void ModifyResourcesVisualDelta(BKResource resourceDelta);

		void ModifyResources(BKResource resourceDelta);
		void StopUpdatingResourcesContinuously(bool notify);
	}
}
