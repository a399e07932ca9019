namespace BoardKings.Game.Communication.Server
{
    public static class ServerEndpointsConsts
    {
        public static readonly string LOGIN = "login";
        public static readonly string THROW_DICE = "throwdice";
        public static readonly string BUILD = "build";
        public static readonly string BUY_LANDING_QUEST = "BuyLandingQuest";
        public static readonly string GO_TO_OTHER_BOARD = "gotoboard";
        public static readonly string REMOTE_THROW_DICE = "throwdiceother";
        public static readonly string PAY_JAIL_FINE = "payjailfine";
        public static readonly string BUY_GATCHA = "BuyVendingMachineBox";
        public static readonly string LEADERBOARD = "getgloballeaderboard";
        public static readonly string PURCHASE_SHOP_ITEM = "purchaseitembundle";
        public static readonly string CHANGE_APPEARANCE = "setappearance";
        public static readonly string PIGGY_BANK_MINIGAME_RESULT = "piggybankminigame";
        public static readonly string CARROT_KING_MINIGAME = "carrotkingminigame";
        public static readonly string COLLECT_JAIL_FINE = "collectjailfine";
        public static readonly string GET_GATCHA_STATE = "GetVendingMachineState";
        public static readonly string GET_MISSING_OPLOGS = "getmissingoplogs";
        public static readonly string UPDATE_SETTINGS = "updatesettings";
        public static readonly string IAP_START_TRANSACTION = @"iap/starttransaction";
        public static readonly string IAP_VALIDATE = @"iap/validateandredeem";
        public static readonly string IAP_CANCEL_TRANSACTION = @"iap/canceltransaction";
        public static readonly string SET_ATTRIBUTION_DATA = "setattributiondata";
        public static readonly string INVITE_ALL_FRIENDS = "inviteallplayerreward";
        public static readonly string CLAIM_VIDEO_REWARD = "ClaimVideoReward";
        public static readonly string START_QUICK_RECOVERY_QUEST = "startquickrecovery";
        public static readonly string CLAIM_TWITTER_REWARD = "ClaimTwitterReward";
        public static readonly string UNLOCK_THEME = "UnlockTheme";
        public static readonly string REFRESH_THEME_SELECTION = "RefreshThemeSelection";
    }
}
