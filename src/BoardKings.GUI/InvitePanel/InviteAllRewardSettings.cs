/*
 * Carries the invite-all reward and the day interval between such rewards.
 */
using UnityEngine;
using BoardKings.Economy;

namespace BoardKings.GUI.Invite {
    public class InviteAllRewardSettings {

		public int TimeBetweenRewardsAfterInviteAllInDays { get; set; }
		public BKResource RewardForInviteAll { get; set; }
    }
}
