/*
 * Extends the shared player fields with a board tile, a last-active time and a jail flag, and
 * builds instances either from a PlayerData or by copying one with Clone.
 */
using System;
using BoardKings.Avatars;
using BoardKings.Economy;
using BoardKings.Themes.ContentData;

namespace BoardKings.Player.Remote
{
    public class RemotePlayerData : BasePlayer
	{
		public RemotePlayerData() { }

        /// <summary>
        /// The base constructor takes the shared fields from originData; only CurrentTile is added
        /// here, so LastActive and IsInJail keep their defaults.
        /// </summary>
        public RemotePlayerData(PlayerData originData) : base(originData)
        {
            CurrentTile = originData.CurrentTile;
        }

        public byte CurrentTile { get; set; }
		public DateTime LastActive { get; set; }
        public bool IsInJail { get; set; }

        public RemotePlayerData Clone()
        {
            // Setting CurrentTile or LastActive on the returned copy leaves this instance
            // unchanged.
            RemotePlayerData retVal = new RemotePlayerData
            {
                Avatar = Avatar,
                FacebookId = FacebookId,
                Name = Name,
                Score = Score,
                CurrentTile = CurrentTile,
                LastActive = LastActive,
                PublicPlayerId = PublicPlayerId,
                AvatarSize = AvatarSize
            };
            return retVal;
        }
	}
}
