namespace BoardKings.LoginSettings
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Friends invite prize data holder
    /// </summary>
    [Serializable]
    public class FriendshipPrizeData
    {
        /// <summary>
        /// Gets or sets the prize list for all the prizes
        /// </summary>
        public List<FriendInvitePrize> Prizes { get; set; }
    }
}
