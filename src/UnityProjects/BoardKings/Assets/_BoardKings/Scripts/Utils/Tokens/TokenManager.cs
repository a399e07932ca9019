/*
 * Hands out random tokens and keeps the ones not yet returned in an unordered set; returning a
 * null or unknown token leaves the count unchanged.
 */
using System.Collections.Generic;

namespace BoardKings.Utils.Tokens
{
    public class TokenManager : ITokenManager
    {
        private readonly HashSet<string> _borrowedTokens = new HashSet<string>();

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
            if (token != null)
            {
                _borrowedTokens.Remove(token);
            }
        }
    }
}
