/*
 * Command that prepares the invitable-friends model from Facebook friend data. It first checks
 * whether the invite-all bonus was claimed within the reset window; if so, it marks the model as
 * already invited-all. It then loads the friends, asking for a reset when no last login is
 * recorded or the last login falls on a calendar day at least the reset window before the server's
 * current date. Finally it stores the invite rewards from login settings and dispatches
 * InvitableFriendsLoadedSignal. The reset window comes from login settings, with a default of one
 * day.
 */
using BoardKings.External.Facebook.Data;
using BoardKings.Game.Session;
using BoardKings.GUI.Invite.Signals;
using BoardKings.LoginSettings;
using BoardKings.Timing;
using strange.extensions.command.impl;

namespace BoardKings.GUI.Invite.Commands
{
    public class LoadInvitableFriendsCommand : Command
    {
        /// <summary>
        /// Used when login settings or their invite-all reward settings are missing.
        /// </summary>
        private const int DEFAULT_RESET_TIME_IN_DAYS = 1;

        [Inject]
        public FacebookFullUserData ParamFacebookFriendFullData { get; private set; }

        [Inject]
        public IInvitableFriendsModel InvitableFriendsModel { get; private set; }

        [Inject]
        public ILoginSettingsModel LoginSettingsModel { get; private set; }

        [Inject]
        public ISessionModel SessionModel { get; private set; }

        [Inject]
        public InvitableFriendsLoadedSignal InvitableFriendsLoadedSignal { get; private set; }

        public override void Execute()
        {
            var forceInviteAll = ShouldForceInviteAll();

            if (forceInviteAll)
            {
                // The already-invited-all state is set before the friends are loaded.
                InvitableFriendsModel.SetAlreadyInvitedAllState();
            }

            var shouldResetFriends = ShouldResetFriends();
            InvitableFriendsModel.LoadFacebookFriends(ParamFacebookFriendFullData, shouldResetFriends);

            InvitableFriendsModel.SetInviteFriendReward(LoginSettingsModel.GetFacebookInviteBonuses());

            InvitableFriendsLoadedSignal.Dispatch();
        }

        private bool ShouldResetFriends()
        {
            var lastLoginTime = SessionModel.FetchLastLoginTime();

            if (!lastLoginTime.HasValue)
            {
                // With no recorded last login, the friend list is always reset.
                return true;
            }

            var lastLoginDate = TimestampUtil.GetUtcDateTimeFromUnixTimestampInTicks(lastLoginTime.Value);

            var shouldReset = IsDateFitForReset(lastLoginDate);
            return shouldReset;
        }

        private bool ShouldForceInviteAll()
        {
            var lastTimeClaimed = SessionModel.LastLoginResponse.Player.LastInviteAllBonusReceived;

            if (!lastTimeClaimed.HasValue)
            {
                return false;
            }

            var lastLoginClaimedDate = TimestampUtil.GetUtcDateTimeFromUnixTimestampInTicks(lastTimeClaimed.Value);

            // This is the inverse of the reset test: the bonus counts as active while its claim
            // date is still inside the reset window.
            var shouldReset = !IsDateFitForReset(lastLoginClaimedDate);
            return shouldReset;
        }

        private bool IsDateFitForReset(System.DateTime compareToDate)
        {
            var resetTimeInDays = DEFAULT_RESET_TIME_IN_DAYS;

            if (LoginSettingsModel.LoginSettings != null && LoginSettingsModel.LoginSettings.InviteAllRewardSettings != null)
            {
                resetTimeInDays = LoginSettingsModel.LoginSettings.InviteAllRewardSettings.TimeBetweenRewardsAfterInviteAllInDays;
            }

            // "Now" is taken from the server timestamp in the last login response, not from the
            // device clock.
            var currentTimestamp = SessionModel.LastLoginResponse.ServerTimestamp;

            var currentTime = TimestampUtil.GetUtcDateTimeFromUnixTimestampInTicks(currentTimestamp);
            var currentDate = currentTime.Date;
            var comparedDate = compareToDate.Date;

            // Only calendar dates are compared, so the time of day is ignored. Example: with a
            // one-day window, a date at 23:50 yesterday and a server time of 00:10 today differ by
            // 1 day, so this returns true.
            var dateDifference = currentDate - comparedDate;

            return dateDifference.TotalDays >= resetTimeInDays;
        }
    }
}
