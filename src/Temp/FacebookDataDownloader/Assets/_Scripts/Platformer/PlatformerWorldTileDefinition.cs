/*
 * Inspector-editable data that pairs a tile sprite prefab with a pickup prefab for each mission
 * reward type the tile can show.
 */
using System;
using BoardKings.MissonQuest;
using UnityEngine;

namespace BoardKings.Platformer
{
    [Serializable]
    public class PlatformerWorldTileDefinition
    {
        public SpriteRenderer TilePrefab;
        public TilePrize[] RewardDefinitions;
        
        [Serializable]
        public class TilePrize
        {
            public MissionRewardType RewardType;
            public PlatformerPickUp PickUpPrefab;
        }
    }
}
