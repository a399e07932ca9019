namespace BoardKings.Utils
{
    public static class RTLHelper
    {
        /// <summary>
        /// Reverses a text that holds right-to-left letters (Hebrew, Arabic), which the UI text draws left to right.
        /// </summary>
        public static string ReverseIfRTL(string text)
        {
            if (string.IsNullOrEmpty(text) || !HasRTLCharacter(text))
            {
                return text;
            }

            char[] characters = text.ToCharArray();
            System.Array.Reverse(characters);
            return new string(characters);
        }

        private static bool HasRTLCharacter(string text)
        {
            foreach (char c in text)
            {
                if ((c >= '\u0590' && c <= '\u08FF') || (c >= '\uFB1D' && c <= '\uFDFF') || (c >= '\uFE70' && c <= '\uFEFF'))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
