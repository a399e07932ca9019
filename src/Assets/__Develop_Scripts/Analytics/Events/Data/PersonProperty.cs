/*
 * Names the analytics people-properties kept per player: device, platform and version history,
 * Facebook profile figures, avatar, dice and theme choices, running totals such as sessions,
 * rolls, travels and invites, and notification and language settings. The members carry no
 * explicit values, so inserting one shifts the integer value of every member after it.
 */
namespace BoardKings.Analytics.Events.Data
{
    /// <summary>
    /// The Mixpanel People properties of a player (sent under these names).
    /// </summary>
    public enum PersonProperty
    {
        AndroidDevices,
        AppflyerId,
        ApplicationPlatforms,
        AvatarBalance,
        AvatarID,
        AvatarRarity,
        AvatarSize,
        AvatarTheme,
        AvatarType,
        BK_FriendAmount,
        ConnectedToFB,
        ConnectionType,
        DiceID,
        FB_FriendAmount,
        FB_Gender,
        FB_Location,
        FB_MaxAge,
        FB_MinAge,
        FTD_Date,
        FirstApplicationPlatform,
        FirstOperatingSystem,
        FirstVersion,
        IsOrganic,
        LastApplicationPlatform,
        LastOperatingSystem,
        LastVersion,
        NotificationsGeneralEnabled,
        NotificationsVisitorsEnabled,
        OperatingSystems,
        PLevel,
        PlayedVersions,
        PopulationBalance,
        PreloadConnectedToFB,
        SystemLanguage,
        ThemeID,
        TotalInvitesSent,
        TotalRolls,
        TotalSessions,
        TotalTravels,
        UniqueAvatarBalance
    }
}
