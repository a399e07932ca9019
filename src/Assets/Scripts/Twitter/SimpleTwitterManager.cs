/*
 * Shares to Twitter by building a web intent address with query parameters, logging it, and
 * opening it through Application.OpenURL. BuildTweetGetParameters always adds the text, then adds
 * url, related and lang only when they are present. AddGetParameter escapes each value and joins
 * the parameters with '&'.
 */
using MideRel.Extensions;
using MideRel.Logs;
using UnityEngine;

namespace BoardKings.Twitter
{
    /// <summary>
    /// Implements ITwitterManager for simple iOS/Android Deep Linking of Twitter using with web intents
    /// </summary>
    public class SimpleTwitterManager : ITwitterManager
    {
        private const string LOGGER_PREFIX = "Twitter Manager";
        private const string LOG_MESSAGE_TWEET_TEMPLATE = "Tweeting: {0}";

        private const string GET_PARAMATER_SEPARATOR = "&";
        private const string GET_PARAMETER_PREFIX = "?";
        private const string GET_PARAMETER_TEMPLATE = "{0}={1}";

        private const string TWEET_ADDRESS = "http://twitter.com/intent/tweet";

        private const string URL_PARAM_TEXT = "text";
        private const string URL_PARAM_RELATED_URL = "url";
        private const string URL_PARAM_RELATED_ACCOUNTS = "related";
        private const string URL_PARAM_LANGUAGE = "lang";

        /// <summary>
		///  Method to initiate a tweet
		/// </summary>
		/// <param name="text">The text of the tweet</param>
		/// <param name="relatedURL">URL to suggest to include with the tweet</param>
		/// <param name="relatedAccounts">Twitter accounts to suggest to include with the tweet</param>
		/// <param name="language">Language for the sugested tweet text</param>
        public void Tweet(string text, string relatedURL = null, string[] relatedAccounts = null, string language = "en")
        {
            string tweetGetString = BuildTweetGetParameters(text, relatedURL, relatedAccounts, language);
            // For example, Tweet("hi") with the default arguments yields the intent address
            // followed by ?text=hi&lang=en.
            string tweetURL = TWEET_ADDRESS + GET_PARAMETER_PREFIX + tweetGetString;
            JellyLogger.Log(string.Format(LOG_MESSAGE_TWEET_TEMPLATE, tweetURL), LogLevelType.Log);
            Application.OpenURL(tweetURL);
        }

        protected string BuildTweetGetParameters(string text, string relatedURL, string[] relatedAccounts, string language)
        {
            // The text always comes first, so every later parameter is appended after a separator.
            string parameterString = AddGetParameter(string.Empty, URL_PARAM_TEXT, text);

            if (!relatedURL.IsNullOrEmpty())
            {
				parameterString = AddGetParameter(parameterString, URL_PARAM_RELATED_URL, relatedURL);
            }
            // Several accounts are joined with commas into one related value before it is escaped.
            if (relatedAccounts != null && relatedAccounts.Length > 0)
            {
                string relatedAccountsString = string.Join(",", relatedAccounts);
                parameterString = AddGetParameter(parameterString, URL_PARAM_RELATED_ACCOUNTS, relatedAccountsString);
            }
            // Only null drops lang, so the default "en" is added unless a caller passes null
            // explicitly.
            if (language != null)
            {
                parameterString = AddGetParameter(parameterString, URL_PARAM_LANGUAGE, language);
            }

            return parameterString;
        }

        protected string AddGetParameter(string existingParameterString, string parameterName, string parameterValue)
        {
            // A null prefix counts as empty, so the first parameter gets no leading separator.
            string parameterString = existingParameterString ?? string.Empty;

            if (!parameterString.IsNullOrEmpty())
            {
                parameterString += GET_PARAMATER_SEPARATOR;
            }
            // Only the value is escaped, since parameter names come from the constants above.
            parameterString += string.Format(GET_PARAMETER_TEMPLATE, parameterName, WWW.EscapeURL(parameterValue));

            return parameterString;
        }
    }
}
