/*
 * Sends Facebook invites for a command, either as one open request or as the invite panel's
 * selected friends split into groups of at most 50, each sent after the previous one succeeds.
 * Every success moves its group into the invited list; the first failure counts the current group
 * and all remaining groups as cancelled and stops. When it finishes, it dispatches the invited
 * IDs, reports counts to analytics and clears its lists.
 */
using BoardKings.GUI.Invite;
using System.Collections.Generic;
using BoardKings.Analytics;
using System;
using BoardKings.Analytics.Events;
using BoardKings.External.Facebook.Signals;
using strange.extensions.command.impl;
using MideRel.Extensions;
using System.Linq;
using BoardKings.Analytics.Events.Data;
using MideRel.Facebook.DataTypes.SdkCallResults;
using strange.extensions.promise.api;

namespace BoardKings.External.Facebook.Commands
{
    /// <summary>
    /// Executes Facebook invite for at most 50 at a time (limitation in Facebook)
    /// </summary>
    public class FacebookInviteFriendsCommand : Command
    {
        private const int MAX_FRIENDS_PER_INVITE = 50;

        [Inject]
        public IBKAnalyticsManager BKAnalyticsManager { get; private set; }
        [Inject]
        public IBKFacebookService BKFacebookService { get; private set; }
        [Inject]
        public IInvitableFriendsModel InvitableFriendsModel { get; private set; }
        [Inject]
        public FacebookInviteSourceType ParamInviteSourceType { get; private set; }
        [Inject]
        public FacebookInviteFinishedSignal FacebookInviteFinishedSignal { get; private set; }
        [Inject]
        public bool ParamIsFromInvitePanel { get; private set; }

        private int _cancelledFriendsCount = 0;

        private List<List<string>> _groupedFriendsToInvite = new List<List<string>>();
        private List<string> _currentGroupToInvite = new List<string>();
        private List<string> _invitedFriends = new List<string>();

        private int _invitedFriendsCount
        {
            get { return _invitedFriends.Count; }
        }

        /// <inheritdoc/>
        public override void Execute()
        {
            // Outside the invite panel, one request goes out with no recipient list; on success
            // the current group is empty, so nothing is counted as invited before it finishes.
            if (!ParamIsFromInvitePanel)
            {
                InviteFriends(null);
                // Will contact FB even when friends list is empty. This is for FB insights; i.e. when player clicks invite on buy-spins panel.
                return;
            }

            var friendsToInvite = this.InvitableFriendsModel.CurrentFriendsIDsToInvite;
            // Each pass removes up to 50 IDs from the front of the model's list, so the loop stops
            // once it is drained; for example, 120 IDs become groups of 50, 50 and 20. An empty
            // list gives no groups, and the command finishes straight away with zero invited.
            while (!friendsToInvite.IsNullOrEmpty())
            {
                _groupedFriendsToInvite.Add(this.TakeAndRemoveFromList(friendsToInvite, MAX_FRIENDS_PER_INVITE));
            }

            this.AttemptToInviteFriendsGroup();
        }

        private void OnInviteSuccessCallback(FacebookSdkAppRequestResult result)
        {
            _invitedFriends.AddRange(_currentGroupToInvite);
            this.AttemptToInviteFriendsGroup();
        }

        private void OnInviteFailedCallback(Exception exception)
        {
            // Example: with groups of 50, 50 and 20, a failure on the second group leaves 50
            // invited and counts 50 + 20 = 70 as cancelled.
            _cancelledFriendsCount += _currentGroupToInvite.Count;
            foreach (var friendsGroup in _groupedFriendsToInvite)
            {
                _cancelledFriendsCount += friendsGroup.Count;
            }
            _groupedFriendsToInvite.Clear();
            this.OnInviteFinished();
        }

        private void AttemptToInviteFriendsGroup()
        {
            if (_groupedFriendsToInvite.IsNullOrEmpty())
            {
                this.OnInviteFinished();
                return;
            }

            // Groups are sent in order and one at a time, because the next group is sent only from
            // the success callback.
            var group = _groupedFriendsToInvite.First();
            _currentGroupToInvite = group;

            _groupedFriendsToInvite.Remove(group);

            this.InviteFriends(group.ToArray());
        }

        private void InviteFriends(string[] friendsToInvite)
        {
            IPromise<FacebookSdkAppRequestResult> promise = this.BKFacebookService.InviteFriends(friendsToInvite);
            promise.Then(OnInviteSuccessCallback).Fail(OnInviteFailedCallback);
        }

        private void OnInviteFinished()
        {
            // The invited list is dispatched and then cleared in ClearFriends, so listeners see
            // its contents only while the dispatch is running.
            FacebookInviteFinishedSignal.Dispatch(_invitedFriends);
            this.ReportToAnalytics();
            this.ClearFriends();
        }

        private void ClearFriends()
        {
            _groupedFriendsToInvite.Clear();
            _currentGroupToInvite.Clear();
            _invitedFriends.Clear();
            _cancelledFriendsCount = 0;
        }

        private void ReportToAnalytics()
        {
            // The event carries the invited and cancelled counts, and the total-invites property
            // is updated only when at least one friend was invited.
            bool didInvite = _invitedFriendsCount > 0;
            bool didInviteAll = this.InvitableFriendsModel.DidInviteAll;
            var inviteClosedEvent = new BKAnalyticsEventInviteClosed(ParamInviteSourceType, didInviteAll, didInvite, _invitedFriendsCount, _cancelledFriendsCount);
            this.BKAnalyticsManager.SendSessionEvent(inviteClosedEvent);
            if (didInvite)
            {
                var peopleUpdate = new BKAnalyticsComplexPeopleUpdateEvent();
                peopleUpdate.RegisterPersonData(PersonProperty.TotalInvitesSent, this._invitedFriendsCount);
                this.BKAnalyticsManager.SendPeopleUpdate(peopleUpdate);
            }
        }

        private List<string> TakeAndRemoveFromList(List<string> list, int removeCount)
        {
            // The count is capped at the list size; for example, with 20 IDs left and a request
            // for 50, all 20 are taken and the list ends up empty.
            if (removeCount > list.Count)
            {
                removeCount = list.Count;
            }

            List<string> takenList = list.GetRange(0, removeCount);
            list.RemoveRange(0, removeCount);
            return takenList;
        }
    }
}
