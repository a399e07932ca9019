/*
 * A serializable pairing of a building type with its tile prefab, set in the inspector.
 */
using System;
using BoardKings.Building;
using UnityEngine;

namespace BoardKings.Path.Data
{
    [Serializable]
    public class SingleTilePrefabData
    {
        public BuildingType BuildingType;
        public GameObject TilePrefab;
    }
}
