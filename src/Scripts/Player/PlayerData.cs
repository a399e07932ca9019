/*
 * The local player's full saved state: a mingle player extended with energy, tile position,
 * session, jail, tutorial, video and invite-bonus fields. Clone copies these into a new instance,
 * using Clone() for the resources and both jail fines and assigning the rest directly.
 */
using System;
using BoardKings.Economy;

namespace BoardKings.Player
{
	public class PlayerData : MinglePlayer
	{
		public bool CanTravelToOtherBoard;
		public long LastReceivedEnergyTimestamp;
		
		[Obsolete]
		public DateTime LastReceivedEnergyTime;

		/// <summary>
		/// Index of the path tile the player stands on; PlayerModel exposes it as
		/// CurrentOnBoardIndex.
		/// </summary>
		public byte CurrentTile;
		public string SessionToken;

		public bool IsInJail;
		public BKResource CurrentJailFine;
		public BKResource JailFinesReceived;

		public PlayerStateFlags StateFlags;

		public bool IsOnTutorial;
		public int 	MaxEnergy;
		public int VideosLeft;
		public long LastReceivedVideoTimestamp;
		
		/// <summary>
		/// Null when no invite-all bonus time is set.
		/// </summary>
		public long? LastInviteAllBonusReceived;

		public PlayerData()
		{
		}

		public PlayerData Clone()
		{
			// The clone's Name is taken from OriginalName rather than Name.
			var clone = new PlayerData
			{
				Avatar                  = Avatar,
				AvatarType              = AvatarType,
				FacebookId              = FacebookId,
				Name                    = OriginalName,
				Resources = Resources.Clone(),
				Score                  = Score,
				PublicPlayerId         = PublicPlayerId,
				CanTravelToOtherBoard  = CanTravelToOtherBoard,
				
				LastReceivedEnergyTimestamp = LastReceivedEnergyTimestamp,

				CurrentTile          = CurrentTile,
				SessionToken         = SessionToken,

				IsInJail             = IsInJail,
				CurrentJailFine      = CurrentJailFine.Clone(),
				JailFinesReceived    = JailFinesReceived.Clone(),

				StateFlags           = StateFlags,

				IsOnTutorial         = IsOnTutorial,
				MaxEnergy            = MaxEnergy,
				
				VideosLeft = VideosLeft,
				LastReceivedVideoTimestamp = LastReceivedVideoTimestamp,
				LastInviteAllBonusReceived = LastInviteAllBonusReceived,
				AvatarSize = AvatarSize,
			};

			return clone;
		}
	}
}
