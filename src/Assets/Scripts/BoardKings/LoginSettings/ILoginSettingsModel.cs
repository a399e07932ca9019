/*
 * Contract for the model that holds login settings once Initialize receives the settings data and
 * a string-keyed pass-by bonus table. From that data it answers derived questions: tile and police
 * car limits by building level, per-building bonuses, and the time left until full rolls, vending
 * refresh and sale end.
 */
using System;
using System.Collections.Generic;
using BoardKings.Economy;
using strange.extensions.signal.impl;

namespace BoardKings.LoginSettings
{
	public interface ILoginSettingsModel
	{
		ILoginSettingsData LoginSettings { get; }

		Dictionary<string, BKResource> PassByBonuses { get; }

		Signal LoginSettingsReadySignal { get; }

		int MaxTilesCount { get; }

		bool IsInitialized { get; }

		void Initialize( ILoginSettingsData loginSettings, Dictionary<string, BKResource> PassByBonuses );

		int GetTileCountForTownHallLevel( int buildingLevel );

		int GetPoliceCarLimitForPoliceStationLevel( int buildingLevel );

		/// <summary>
		/// Both key amounts are passed as long, but the gem count comes back as an int.
		/// </summary>
		int GetMissingGems( long playerKeys, long priceKeys );

		BKResource GetRegularBuildingLandBonus( int buildingLevel, int regularIndex );

		TimeSpan GetTimeToNextFullRolls();

		BKResource GetFacebookConnectBonuses();

		BKResource GetFacebookInviteBonuses();

		BKResource GetRegularBuildingPassbyBonus( int buildingLevel, int regularIndex );

		TimeSpan TimeToNextVendingMachineRefresh();

		TimeSpan TimeToSaleEnd();

		BKResource GetSpecialBuildingPassbyBonus( int boardLevel );
	}
}
