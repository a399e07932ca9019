namespace BoardKings.Game
{
    /// <summary>
    /// Client-side failures that are reported with an error code (see ErrorCodeUtils.GetClientErrorCode).
    /// </summary>
    public enum ClientReportableEventType
    {
        PreloginDataFailed = 1,
        ServerLoginFailed = 2,
        SocialLoginFailed = 3,
        FacebookLoginFailed = 4,
        PushNotificationsFailed = 5,
        ThemeBundlesLoadingFailed = 6,
        CompletedTournamentForPrizeCollectFetchFailed = 7
    }
}
