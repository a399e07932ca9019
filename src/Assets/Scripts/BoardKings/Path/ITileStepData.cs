/*
 * Read-only data for one path step: a byte tile index, a building type, an optional mingle tile
 * type, a world position and a cop flag.
 */
using BoardKings.Building;
using UnityEngine;
using BoardKings.Mingleboard.Data;

namespace BoardKings.Path
{
	public interface ITileStepData
	{
		byte PathTileIndex { get; }

		BuildingType BuildingType { get; }

		MingleTileType? MingleTileType { get; }

		Vector3 WorldPosition { get; }

		bool HasCop { get; }
	}
}
