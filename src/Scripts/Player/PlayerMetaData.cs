/*
 * Plain container for the player's unlocked avatars, board skins and dice, the current dice, the
 * revenge list, the random attack target, and the push and Twitter popup settings. Unset lists
 * stay null.
 */
using System.Collections.Generic;
using BoardKings.Twitter;

namespace BoardKings.Player
{
	public class PlayerMetaData
	{
		public List<AvatarData> AvailableAvatars { get; set; }
		public List<int> AvailableBoardSkins { get; set; }
		public List<int> AvailableDice { get; set; }
		public int CurrentDice { get; set; }
		public bool IsVendingMachineUnlocked { get; set; }
		public List<BasePlayer> RevengeList { get; set; }
		public BasePlayer RandomAttackTarget { get; set; }
		public bool IsPushEnabled { get; set; }
		public TwitterPopupModeType? TwitterPopupMode { get; set; }

		public PlayerMetaData()
		{
		}
	}
}
