/*
 * Hands out random tokens and keeps them in a list in the order they were issued, so the oldest
 * token still borrowed is always at index 0.
 */
using System.Collections.Generic;

namespace BoardKings.Utils.Tokens
{
    /// <summary>
    /// Token manager that keeps the order the tokens were handed out in.
    /// </summary>
    public class QueueTokenManager : ITokenManager
    {
        private readonly List<string> _borrowedTokens = new List<string>();

        public int BorrowedTokenCount
        {
            get { return _borrowedTokens.Count; }
        }

        public string GetToken()
        {
            string token = TokenUtils.GenerateRandomToken();
            _borrowedTokens.Add(token);
            return token;
        }

        public void ReturnToken(string token)
        {
            _borrowedTokens.Remove(token);
        }

        public bool IsNextTokenToReturn(string token)
        {
            // False on an empty list; returning a token that is not first leaves the head
            // unchanged.
            return _borrowedTokens.Count > 0 && _borrowedTokens[0] == token;
        }
    }
}
