/*
 * Pairs a building prefab with optional offset data, which starts out null.
 */
using UnityEngine;

namespace BoardKings.Building
{
	public class BuildingCacheEntry
	{
		public GameObject BuildingPrefab;
		public BuildingOffsetData BuildingOffset = null;
	}
}
