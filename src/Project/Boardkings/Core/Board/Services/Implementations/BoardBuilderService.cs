/*
 * Creates, places and removes the board's building and path tile views from the board model. While
 * the application is playing it takes tiles from FastPool pools and returns them there; in the
 * editor it instantiates and destroys prefabs directly. Initialize must run first, because it
 * stores the BoardView that every other method uses and, only once per instance, creates the
 * pools. Each Create*Tiles method clears the view's existing tiles before rebuilding them from the
 * model's counts. The two Create*AnimationsObject methods find a building's path tile and pass its
 * index to the view.
 */
using BoardKings.BoardCreator;
using BoardKings.Building;
using BoardKings.Grid;
using BoardKings.Path;
using MideRel.Extensions;
using UnityEngine;

namespace BoardKings.Board.Services
{
	public class BoardBuilderService : IBoardBuilderService
	{
		private FastPool m_BuildingTilePool;
		private FastPool m_PathTilePool;

		private BoardView m_BoardView;

		/// <summary>
		/// Guards pool creation only; the view and any non-null models passed to Initialize replace
		/// the stored ones on every call, even after the first.
		/// </summary>
		private bool m_IsInitialized;

		[Inject]
		public IGridModel GridModel { get; private set; }

		[Inject]
		public IBoardModel BoardModel { get; private set; }

		private MideRel.Logs.IJellyLogger m_Logger = new MideRel.Logs.UnityLogger("Board Builder Service");

		public void Initialize(BoardView boardView, IBoardModel boardModel = null, IGridModel gridModel = null)
		{
			m_BoardView = boardView;

			if (boardModel != null)
				BoardModel = boardModel;

			if (gridModel != null)
				GridModel = gridModel;

			if (m_IsInitialized)
				return;

			m_IsInitialized = true;

			// Pools exist only when Initialize ran at play time; every create and destroy method
			// below branches on the same check, so their pooled and editor paths must match this
			// one.
			if ( BoardCreatorUtils.IsRuntime() )
			{
				CreatePools();
			}
		}
		public void CreateBuildingTiles()
		{
			DestroyAllExistingBuildingTiles();

			for ( byte i = 0; i < BoardModel.BuildingTiles.Count; i++ )
				CreateBuildingTile( i );

			// Skinning runs only after every building tile has been added to the view.
			m_BoardView.SkinBuildingTiles();
		}

		public void CreateBuildingTile(byte index)
		{
			var tileData = BoardModel.BuildingTiles[index];

			BuildingTileView tileView = null;
			if ( BoardCreatorUtils.IsRuntime() )
			{
				tileView = m_BuildingTilePool.FastInstantiate<BuildingTileView>( null );
			}
			else
			{
				var go = Object.Instantiate( m_BoardView.BuildingTilePrefab );
				tileView = go.GetComponent<BuildingTileView>();
			}

			tileView.SetBuildingTileIndex( index );
			m_BoardView.AddBuildingTile(tileView, index, tileData.MarkerPosition);
		}

		public void CreatePathTiles()
		{
			DestroyAllPathTiles();

			for ( byte i = 0; i < BoardModel.PathTileCount; i++ )
				CreatePathTile( i );
		}

		public PathTileView CreatePathTile(byte index)
		{
			var position = BoardModel.GetPathTile( index ).GridCell.WorldPosition;

			PathTileView pathTileView = null;
			if ( BoardCreatorUtils.IsRuntime() )
			{
				pathTileView = m_PathTilePool.FastInstantiate<PathTileView>( null );
			}
			else
			{
				var go = Object.Instantiate( m_BoardView.TilePrefab );
				pathTileView = go.GetComponent<PathTileView>();
				// Only this editor branch calls InitializeTile and sets a standard indicator
				// state; pooled tiles are used as the pool returns them.
				pathTileView.InitializeTile( m_Logger );
				pathTileView.IndicatorState = new TileUpgradeIndicatorState { Type = TileUpgradeIndicatorState.IndicatorType.Standard };
			}

			pathTileView.PathTileIndex = index;
			m_BoardView.AddPathTile( pathTileView, index, position );
			
			return pathTileView;
		}

		public void DestroyAllPathTiles()
		{
			// Null entries are skipped by DestroyPathTile, and the view's list is cleared only
			// after the loop has finished walking it.
			foreach ( var tile in m_BoardView.Tiles )
				DestroyPathTile( tile );

			m_BoardView.Tiles.Clear();
		}

		public void DestroyAllExistingBuildingTiles()
		{
			foreach ( var buildingTile in m_BoardView.BuildingTiles )
				DestroyBuildingTile( buildingTile );

			m_BoardView.BuildingTiles.Clear();
		}

		public void CalibrateBoardPositionAndSize()
		{
			Vector3 worldPosition;
			Bounds modelBounds;

			// The view derives bounds and world position from the board level; both are written
			// back to the model for later readers.
			m_BoardView.PositionAndSkinBoard( BoardModel.BoardData.Level, out modelBounds, out worldPosition );

			BoardModel.CurrentBoardModelBounds = modelBounds;
			BoardModel.BoardWorldPosition = worldPosition;
		}

		public void CreateGoTileAnimationsObject()
		{
			// Uses the first TownHall building, finds the path tile linked to it and resets the
			// view's tile animations at that tile's index.
			var railwayStationId = BoardModel.GetFirstBuilding( BuildingType.TownHall ).BuildingIndex;
			var railwayTileView = BoardModel.GetPathTileByBuildingId(railwayStationId);
			var tileIndex = railwayTileView.PathTileIndex;
			CreateTileAnimations( tileIndex, BuildingType.TownHall );
		}

		public void CreatePiggybankTileAnimationsObject()
		{
			var pigBankId = BoardModel.GetFirstBuilding( BuildingType.PiggyBank ).BuildingIndex;
			var pigBankView = BoardModel.GetPathTileByBuildingId( pigBankId );
			var tileIndex = pigBankView.PathTileIndex;
			CreateTileAnimations( tileIndex, BuildingType.PiggyBank );
		}

		private void CreateTileAnimations( int tileIndex, BuildingType buildingType = BuildingType.Empty )
		{
			m_BoardView.ResetTileAnimations( tileIndex, buildingType );	
		}

		private void CreatePools()
		{
			m_BuildingTilePool = FastPoolManager.GetPool( m_BoardView.BuildingTilePrefab, true );
			m_PathTilePool = FastPoolManager.GetPool( m_BoardView.TilePrefab, true );
		}

		/// <summary>
		/// Editor-time tiles use DestroyImmediate, since Unity does not process deferred Destroy
		/// outside play mode.
		/// </summary>
		private void DestroyBuildingTile(BuildingTileView buildingTileView)
		{
			if ( buildingTileView == null )
				return;

			if ( BoardCreatorUtils.IsRuntime() )
			{
				m_BuildingTilePool.FastDestroy( buildingTileView );
			}
			else
			{
				Object.DestroyImmediate( buildingTileView.gameObject );
			}
		}

		private void DestroyPathTile(PathTileView pathTileView)
		{
			if ( pathTileView == null )
				return;

			if ( BoardCreatorUtils.IsRuntime() )
			{
				m_PathTilePool.FastDestroy( pathTileView );
			}
			else
			{
				Object.DestroyImmediate( pathTileView.gameObject );
			}
		}
	}
}
