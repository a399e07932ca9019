/*
 * Session analytics event named InviteFriends_ClaimPrize for a claimed friendship prize. The
 * constructor stores the claim index as ClaimNumber and maps the purchase item type to its
 * analytics string through AnalyticsUtils. It also keeps the item amount and records the name of
 * the player's invite role as TypeOfClaim.
 */
using BoardKings.Economy;
using BoardKings.LoginSettings;

namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventFriendshipPrizeClaimClicked : BaseBKAnalyticsSessionEvent
    {
        public BKAnalyticsEventFriendshipPrizeClaimClicked(
            int claimIndex, 
            PurchaseItemType itemType,
            long itemAmount,
            FriendInviteRole playerRole) : base("InviteFriends_ClaimPrize")
        {
            ClaimNumber = claimIndex;
            ItemType = AnalyticsUtils.TranslatePurchaseItemTypeToAnalytics(itemType);
            ItemAmount = itemAmount;
            TypeOfClaim = playerRole.ToString();
        }

        public int ClaimNumber { get; private set; }
        public string ItemType { get; private set; }
        public long ItemAmount { get; private set; }
        public string TypeOfClaim { get; private set; }
    }
}
