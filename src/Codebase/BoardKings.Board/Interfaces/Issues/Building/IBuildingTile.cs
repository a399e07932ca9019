/*
 * Contract for one building slot on the board, driven by BuildingData through setup, theming,
 * takeover, piggy attacks, damage and repair, destruction, recovery, upgrades and visibility. Only
 * LiberateBuilding, TransformToIcon and TransformToBuilding return RSG promises, so only those can
 * be chained or waited on. The other methods return void and give the caller no signal when they
 * finish.
 */
using BoardKings.Board.Signals;
using BoardKings.Building;
using BoardKings.Layouts.Definitions;
using BoardKings.Player;
using BoardKings.Quests.Signals;
using BoardKings.Themes.Data;
using RSG;
using System;
using UnityEngine;

namespace BoardKings.Board
{
	public interface IBuildingTile
	{
		int Id { get; }
		/// <summary>
		/// In a call made through this interface, C# takes the default value from this declaration,
		/// so isAutoPlaceLandmark is false whatever the implementation declares.
		/// </summary>
		void SetupBuilding(BuildingData buildingData, bool isAutoPlaceLandmark = false);
	    void SetupDependencyConstruction(DefinitionDependency definition);
		void SetupSaleQuest(BuildingData buildingData);
        void ApplyTheme(IBoardSkinData skinData);
        void TakeOver(BuildingData buildingData, bool interactive);
		void AttackPiggy(BuildingData buildingData, bool interactive);
		IPromise LiberateBuilding(BuildingData buildingData, BasePlayer occupier);
		void DamageBuilding(BuildingData buildingData, bool animate);
		void FixBuilding(BuildingData buildingData);
		void DestroyBuilding(BuildingData buildingData, bool interactive);
		void ClaimBonus();
        void PointBunnies(ShowBunnysPointingToQuestSignalData pointingBunniesData, bool isDependency);
		void RecoverBuilding(BuildingData buildingData);
		/// <summary>
		/// The same rule applies here: an omitted isAutoPlaceLandmark or isCrane is false, and an
		/// omitted callback is null.
		/// </summary>
		void UpgradeBuilding(BuildingData buildingData, bool isAutoPlaceLandmark = false, bool isCrane = false, Action callback = null);
		void SetVisiblity(bool visible, bool animate);
		void Dispose();
		IPromise TransformToIcon();
		IPromise TransformToBuilding();
	}
}
