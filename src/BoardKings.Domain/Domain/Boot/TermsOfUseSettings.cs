namespace BoardKings.LoginSettings
{
    using System;
    using System.Text.RegularExpressions;
    using MideRel.Extensions;

    /// <summary>
    /// TermsOfUse settings received from server at boot.
    /// </summary>
    [Serializable]
    public class TermsOfUseSettings
    {
        /// <summary>
        /// Message text default.
        /// </summary>
        private string _termsText;

        /// <summary>
        /// Version of the terms.
        /// </summary>
        private string _termVersion;

        /// <summary>
        /// Regex for getting the version number for the Terms
        /// </summary>
        private readonly Regex VersionRegex = new Regex("Version_(.*).txt");

        /// <summary>
        /// Gets or sets URL for TOU.
        /// </summary>
        public string TermsOfUseUrl { get; set; }

        /// <summary>
        /// Gets or sets check if Terms of Use is skippable.
        /// </summary>
        public bool IsSkippable { get; set; }

        /// <summary>
        /// Getter for _termsText.
        /// </summary>
        public string TermsText => this._termsText;

        /// <summary>
        /// Getter for _termVersion.
        /// </summary>
        public string TermVersion
        {
            get
            {
                if (this._termVersion.IsNullOrEmpty())
                {
                    var matchRegex = this.VersionRegex.Match(this.TermsOfUseUrl);
                    if (matchRegex.Success)
                    {
                        this._termVersion = matchRegex.Groups[1].Value;
                    }
                }

                return this._termVersion;
            }
        }

        /// <summary>
        /// Updates the text message.
        /// </summary>
        /// <param name="termsText">Text message.</param>
        public void UpdateTermsText(string termsText)
        {
            this._termsText = termsText;
        }
    }
}
