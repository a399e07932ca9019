/*
 * Fixed message strings naming why a promotion was skipped.
 */
namespace BoardKings.Promotion
{
    public static class PromotionFailReason
    {
        public const string TWITTER_BLOCK = "Skipping Promotion because of Twitter popup";
        public const string TUTORIAL_BLOCK = "Skipping Promotion because of tutorial";
    }
}
