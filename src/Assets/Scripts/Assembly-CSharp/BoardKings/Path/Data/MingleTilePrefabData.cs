/*
 * A serializable pairing of a mingle tile type with its prefab, set in the inspector.
 */
using System;
using BoardKings.Mingleboard.Data;
using UnityEngine;

namespace BoardKings.Path.Data
{
    [Serializable]
    public class MingleTilePrefabData
    {
        public MingleTileType TileType;
        public GameObject TilePrefab;
    }
}
