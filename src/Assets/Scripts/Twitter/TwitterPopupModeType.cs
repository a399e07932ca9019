namespace BoardKings.Twitter
{
    /// <summary>
    /// When the server wants the Twitter share popup shown.
    /// </summary>
    public enum TwitterPopupModeType
    {
        None,
        OnLogin,
        OnOutOfRolls
    }
}
