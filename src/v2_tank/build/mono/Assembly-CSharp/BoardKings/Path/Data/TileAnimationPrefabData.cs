/*
 * Serializable entry that pairs a building type with its tile animation prefab.
 */
using BoardKings.Building;
using System;
using UnityEngine;
namespace BoardKings.Path.Data
{
	[Serializable]
	public class TileAnimationPrefabData
	{
		public BuildingType BuildingType;

		public GameObject TileAnimationPrefab;

		public TileAnimationPrefabData()
		{
		}
	}
}
