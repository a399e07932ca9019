using MideRel.Configuration.Interfaces;

namespace BoardKings.External.Facebook
{
    /// <summary>
    /// Configure logic for Board Kings Facebook Configuration
    /// </summary>
    public class BKFacebookConfiguration : IConfigurable
    {
        /// <summary>
        /// Determines if Open Graph mode enabled or not. If not - regular app request would be made
        /// </summary>
        /// <value>A bool if Open Graph is enabled.</value>
        public bool IsOpenGraphEnabled { get; set; }
        /// <summary>
        /// Invite ID, to be used when Open Graph is enabled.
        /// </summary>
        /// <value>Invite ID associated with the OG event.</value>
        public string FacebookOpenGraphInviteId { get; set; }
        /// <summary>
        /// Determines whether Facebook location should be used for Facebook login functionality or not.
        /// </summary>
        /// <value><c>true</c> if Facebook location should be used; otherwise, <c>false</c>.</value>
        public bool FacebookLocationPermission { get; set; }
    }
}
