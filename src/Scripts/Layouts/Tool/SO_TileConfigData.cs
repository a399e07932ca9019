/*
 * Holds the tile configuration as one Unity asset whose nested groups are serializable classes, so
 * Unity saves them inside the asset and shows them in the Inspector. Every group and list is
 * created along with the object, so a fresh asset has empty lists rather than null ones. Its
 * materials, textures and the at-risk prefab stay null until they are assigned.
 */
using System.Collections.Generic;
using BoardKings.Layouts.Extras;
using UnityEngine;

namespace BoardKings.Layouts.Tool
{
    /// <summary>
    /// What every layout tile is made of: its models, materials, textures, at-risk marker and texts
    /// </summary>
    public class SO_TileConfigData : ScriptableObject
    {
        public TileConfigData Data = new TileConfigData();
    }

    [System.Serializable]
    public class TileConfigData
    {
        public TileConfigModels Models = new TileConfigModels();
        public TileConfigMaterials Materials = new TileConfigMaterials();
        public TileConfigTextures Textures = new TileConfigTextures();
        public TileConfigBreakVariations BreakVariations = new TileConfigBreakVariations();
        public TileConfigAtRisk AtRisk = new TileConfigAtRisk();
        public TileConfigExtras Extras = new TileConfigExtras();
    }

    [System.Serializable]
    public class TileConfigModels
    {
        public List<GameObject> Tiles = new List<GameObject>();
    }

    [System.Serializable]
    public class TileConfigMaterials
    {
        public Material Progress;
        public Material Transition;
    }

    [System.Serializable]
    public class TileConfigTextures
    {
        public Texture Occupy;
        public List<Texture> Fixed = new List<Texture>();
    }

    [System.Serializable]
    public class TileConfigBreakVariations
    {
        public List<Texture> Variations = new List<Texture>();
    }

    [System.Serializable]
    public class TileConfigAtRisk
    {
        public GameObject AtRiskFab;
    }
}
