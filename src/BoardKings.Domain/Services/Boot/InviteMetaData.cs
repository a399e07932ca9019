namespace BoardKings.LoginSettings
{
    using System;

    /// <summary>
    /// Invite meta data.
    /// </summary>
    [Serializable]
    public class InviteMetaData
    {
        /// <summary>
        /// Gets or sets a Invite unique Code.
        /// </summary>
        public string ShareCode { get; set; }

        /// <summary>
        /// Gets or sets the Share Link.
        /// </summary>
        public string ShareURL { get; set; }

        /// <summary>
        /// Gets or sets Message format.
        /// </summary>
        public string InviteMessageFormat { get; set; }

        /// <summary>
        /// Gets or sets Invite title.
        /// </summary>
        public string InviteTitle { get; set; }
    }
}
