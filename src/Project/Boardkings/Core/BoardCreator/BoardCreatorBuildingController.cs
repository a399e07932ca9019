/*
 * A MonoBehaviour that keeps a building tile's data and view, set together by Initialize, so
 * board-creator code can reach both from the GameObject; both getters return null before
 * Initialize.
 */
using BoardKings.Building;
using UnityEngine;


namespace BoardKings.BoardCreator
{
	public class BoardCreatorBuildingController : MonoBehaviour
	{
		private BuildingTileData _buildingTileData = null;
		private BuildingTileView _buildingTileView = null;

		public void Initialize( BuildingTileData buildingTileData, BuildingTileView buildingTileView )
		{
			_buildingTileData = buildingTileData;
			_buildingTileView = buildingTileView;
		}

		public BuildingTileData GetBuildingTileData()
		{
			return _buildingTileData;
		}

		public BuildingTileView GetBuildingTileView()
		{
			return _buildingTileView;
		}
	}
}
