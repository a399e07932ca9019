namespace BoardKings.Utils.Web
{
    public static class UrlUtils
    {
        /// <summary>
        /// Joins a base url and a relative path with exactly one slash between them.
        /// </summary>
        public static string CombineUriToString(string baseUri, string relativePath)
        {
            if (string.IsNullOrEmpty(baseUri))
            {
                return relativePath;
            }

            if (string.IsNullOrEmpty(relativePath))
            {
                return baseUri;
            }

            return baseUri.TrimEnd('/') + "/" + relativePath.TrimStart('/');
        }
    }
}
