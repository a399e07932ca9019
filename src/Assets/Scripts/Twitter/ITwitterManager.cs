/*
 * Posts a tweet; only the text is required, and the language defaults to "en".
 */
namespace BoardKings.Twitter
{
    public interface ITwitterManager
    {
        void Tweet(string text, string relatedURL = null, string[] relatedAccounts = null, string language = "en");
    }
}
