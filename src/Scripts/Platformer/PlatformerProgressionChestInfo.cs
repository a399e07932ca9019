/*
 * Plain data for a progression chest: position, reward data and chest number.
 */
using BoardKings.MissonQuest;
using UnityEngine;


namespace BoardKings.Platformer
{
    public class PlatformerProgressionChestInfo
    {
        public Vector3 position;
        public MissionRewardDataLite rewardDataLite;
        public int chestNumber;

    }
}
