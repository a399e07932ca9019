namespace BoardKings.LoginSettings
{
    using BoardKings.Economy;
    using BoardKings.Player;
    using System;

    /// <summary>
    /// Friends invite prize holder
    /// </summary>
    [Serializable]
    public class FriendInvitePrize
    {
        /// <summary>
        /// Gets or sets an id for the prize
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Gets or sets the prize type
        /// </summary>
        public FriendInvitePrizeType Type { get; set; }

        /// <summary>
        /// Gets or sets the actual prize given
        /// </summary>
        public BKResource Prize { get; set; }

        /// <summary>
        /// Gets or sets the player the received the prize
        /// </summary>
        public BasePlayer Player { get; set; }

        /// <summary>
        /// Gets or sets the role that the player has in regard to the prize 
        /// </summary>
        public FriendInviteRole RoleOfPlayer { get; set; }
    }
}
