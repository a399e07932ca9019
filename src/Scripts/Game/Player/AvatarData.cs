/*
 * Plain data for one avatar: how many times it was collected, its type, size, id and rarity.
 */
using UnityEngine;

namespace BoardKings.Player
{
    public class AvatarData
    {
        public short TimesCollected { get; set; }
        public byte AvatarType { get; set; }
        public byte AvatarSize { get; set; }
        public int AvatarId { get; set; }
        public IdolRarityType Rarity { get; set; }
    }
}
