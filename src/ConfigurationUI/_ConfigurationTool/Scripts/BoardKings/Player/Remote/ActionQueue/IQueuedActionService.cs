/*
 * Bundles into one object what queued remote player actions reach: board loaded, updated,
 * taken-back, damage and destroy signals; the board model; the police car refresh; the player
 * model with its data-changed signal; the resource change indicator; signals for the board owner's
 * score and resources; and the path tile stack manager. Every member is a getter, so consumers
 * cannot swap any of them through this interface.
 */
using BoardKings.Board;
using BoardKings.Board.Signals;
using BoardKings.Building;
using BoardKings.Building.Signals;
using BoardKings.GUI.ResourceChangeIndicator.Signals;
using BoardKings.Path;
using BoardKings.Player.Remote.Signals;
using BoardKings.Police;
using BoardKings.Police.Signals;
using BoardKings.Player.Signals;

namespace BoardKings.Player.Remote.ActionQueue
{
	public interface IQueuedActionService
	{
		BoardDataLoadedSignal BoardDataLoadedSignal { get; }

		BuildingTakenBackSignal BuildingTakenBackSignal { get; }

		/// <summary>
		/// The property is named BuildingDestroyedSignal, but its type is
		/// PlayBuildingDestroyMiniGameSignal.
		/// </summary>
		PlayBuildingDestroyMiniGameSignal BuildingDestroyedSignal { get; }

		BuildingDamagedSignal BuildingDamagedSignal { get; }

		BoardDataUpdatedSignal BoardDataUpdatedSignal { get; }

		RefreshPoliceCarsSignal RefreshPoliceCarsSignal { get; }

		IBoardModel BoardModel { get; }

		// Player related
		IPlayerModel PlayerModel { get; }

		PlayerDataChangedSignal PlayerDataChangedSignal { get; }

		ShowResourceChangeIndicatorSignal ShowResourceChangeIndicatorSignal { get; }

		ModifyCurrentBoardOwnerScoreSignal ModifyCurrentBoardOwnerScoreSignal { get; }

		ModifyCurrentBoardOwnerResourcesSignal ModifyCurrentBoardOwnerResourcesSignal { get; }

		// Path related
		IPathTileStackManager PathTileStackManager { get; }
	}
}
