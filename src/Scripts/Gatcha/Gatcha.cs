/*
 * Describes what one gatcha box yields: the box data it came from, the purchased item type and
 * amount, an avatar, and a nullable unlocked-dice value and NewCopPosition. Amount, ItemType and
 * Avatar are fixed by the constructor; the other fields stay settable.
 */
using BoardKings.Economy;
using BoardKings.Player;
using UnityEngine;

namespace BoardKings.Gatcha
{
    public class GatchaContentsData
    {
        public GatchaContentsData(BaseGatchaData gatchaData, PurchaseItemType itemType, AvatarData avatar, int? unlockedDice, byte? newCopPosition, int amount)
        {
            GatchaData = gatchaData;
            ItemType = itemType;
            Avatar = avatar;
            UnlockedDice = unlockedDice;
            NewCopPosition = newCopPosition;
            Amount = amount;
        }

        public int Amount { get; private set; }
        public PurchaseItemType ItemType { get; private set; } 
        public AvatarData Avatar { get; private set; }

        /// <summary>
        /// AvatarType, AvatarSize and AvatarId all read through Avatar, casting its raw type and
        /// size to the enums. They throw NullReferenceException if Avatar is null.
        /// </summary>
        public AvatarType AvatarType
        {
            get
            {
                return (AvatarType)this.Avatar.AvatarType;
            }
        }
        public AvatarSizeType AvatarSize
        {
            get
            {
                return (AvatarSizeType)this.Avatar.AvatarSize;
            }
        }
        public int AvatarId
        {
            get
            {
                return this.Avatar.AvatarId;
            }
        }
        public int? UnlockedDice { get; set; }
        public byte? NewCopPosition { get; set; }
        public BaseGatchaData GatchaData { get; set; }
    }





}
