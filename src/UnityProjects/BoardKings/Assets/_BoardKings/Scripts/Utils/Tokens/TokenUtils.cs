/*
 * Tokens are fresh GUIDs written as 32 hex digits, no hyphens.
 */
using System;

namespace BoardKings.Utils.Tokens
{
    public static class TokenUtils
    {
        public static string GenerateRandomToken()
        {
            return Guid.NewGuid().ToString("N");
        }
    }
}
