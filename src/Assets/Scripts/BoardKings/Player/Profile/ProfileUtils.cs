/*
 * Shortens a full name to a first name plus the last initial for display.
 */
namespace BoardKings.Player.Profile
{
    public static class ProfileUtils
    {
        private const string NAME_FORMAT = "{0} {1}";

        public static string GetProfileName(string fullName)
        {
            if (string.IsNullOrEmpty(fullName))
                return fullName;

            string[] fullNameParts = fullName.Split(' ');

            // "John Smith" gives "John S". "John S" and "John  Smith" (double space) both give
            // just "John".
            if (fullNameParts.Length > 1 && fullNameParts[1].Length > 1)
                return string.Format(NAME_FORMAT, fullNameParts[0], fullNameParts[1][0]);

            return fullNameParts[0];
        }
    }
}
