/*
 * Caches a Facebook id and access token. IsEmpty is true when either is null or empty, including
 * for the shared Empty instance.
 */
namespace BoardKings.External.Facebook {
    public class FacebookUserCachedData {
        public string FacebookId;
        public string AccessToken;

        public bool IsEmpty {
            get {
                return string.IsNullOrEmpty(FacebookId) || string.IsNullOrEmpty(AccessToken);
            }
        }

        public static readonly FacebookUserCachedData Empty = new FacebookUserCachedData();
    }
}
