namespace BoardKings.Utils.Tokens
{
    /// <summary>
    /// Hands out tokens (e.g. locks) and counts those not returned yet.
    /// </summary>
    public interface ITokenManager
    {
        int BorrowedTokenCount { get; }
        string GetToken();
        void ReturnToken(string token);
    }
}
