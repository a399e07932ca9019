namespace BoardKings.LoginSettings.Mock
{
    using System;

    /// <summary>
    /// Object for mocking Terms of use with.
    /// </summary>
    [Serializable]
    public class TermsOfUseMockConfiguration
    {
        /// <summary>
        /// Gets or sets a value indicating whether [feature on].
        /// </summary>
        public bool IsActive { get; set; }

        /// <summary>
        /// Gets or sets URL for targeting TOU link.
        /// </summary>
        public string TermsDownloadUrl { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the Terms of Use can be skipped.
        /// </summary>
        public bool IsSkippable { get; set; }
    }
}
