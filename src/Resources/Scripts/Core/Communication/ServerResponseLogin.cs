using System;
using BoardKings.LoginSettings;
using BoardKings.Quests;
using System.Collections.Generic;
using BoardKings.Economy;
using BoardKings.Gatcha;
using BoardKings.Shop;
using DataObjects.Player.Data.News;
using BoardKings.Board.Data;
using BoardKings.Building;
using BoardKings.Mingleboard.Data;
using BoardKings.Player;
using BoardKings.Challenge.Data;
using BoardKings.LayoutGame;
using BoardKings.Tournament.Data;

namespace BoardKings.Game.Communication
{
    /// <summary>
    /// The response to the client upon login.
    /// </summary>
    public class ServerResponseLogin : BaseServerResponse
    {
        /// <summary>
        /// [Obsolete = "Use ServerTimeStamp"]
        /// </summary>
        [Obsolete]
        public System.DateTime ServerTime;

        public LandingQuest LandingQuest;

        public ServerResponseLogin()
        {
            Quests = new List<BuildingUpgradeData>();
        }

        public String Key { get; set; }

        public Int64 ServerTimestamp { get; set; }

        public BoardKings.Promotion.PromotionPopupData PromotionalPopup { get; set; }

        /// <summary>
        /// The board data.
        /// </summary>
        public BoardData Board { get; set; }

        /// <summary>
        /// The player data.
        /// </summary>
        public PlayerData Player { get; set; }

        /// <summary>
        /// The player meta data.
        /// </summary>
        public PlayerMetaData MetaData { get; set; }

        /// <summary>
        /// The quests.
        /// </summary>
        public List<BuildingUpgradeData> Quests { get; set; }

        /// <summary>
        /// The owner of the remote board.
        /// </summary>
        public MinglePlayer RemoteBoardOwner { get; set; }

        /// <summary>
        /// The remote player dice.
        /// </summary>
        public int? RemotePlayerDice { get; set; }

        /// <summary>
        /// The remote player start tile data
        /// assigned for the player who will be travelled their board.
        /// </summary>
        public List<RemotePathTileData> RemoteBoardTileData { get; set; }

        /// <summary>
        /// The current player's passed score.
        /// This will be used in the leaderboard when the player is out of global leaderboard range.
        /// </summary>
        public int HighestPlayerScore { get; set; }

        /// <summary>
        /// The current player's last login settings.
        /// </summary>
        public LoginSettingsData CurrentSettings { get; set; }

        /// <summary>
        /// The player that is set an active carrot king for current player.
        /// </summary>
        public MinglePlayer CarrotKingPlayer { get; set; }

        /// <summary>
        /// The number of rolls the players needs to roll until the next summon.
        /// If this number is over 0, carrot king cannot be summoned.
        /// </summary>
        public int RollsToUnlockKing { get; set; }

        /// <summary>
        /// A byte array infromation of carrot king current skins.
        /// </summary>
        public byte[] CarrotKingSkins { get; set; }

        /// <summary>
        /// The login rewards.
        /// </summary>
        public BKResource? LoginRewards { get; set; }

        public int SessionNumber { get; set; }

        public int TravelNumber { get; set; }

        /// <summary>
        /// The forbidden words.
        /// </summary>
        public string ForbiddenWords { get; set; }

        public string NameRegex { get; set; }

        public List<BasePlayer> PlayersInTutorial { get; set; }

        // The player's invite code and share texts
        public InviteMetaData InviteMetaData { get; set; }

        public List<BasePlayer> FriendsLeaderBoard { get; set; }

        public Dictionary<string, BKResource> PassByBonuses { get; set; }

        public PremiumShopData CurrentPremiumShop { get; set; }

        public BoardData OwnedBoard { get; set; }

        public Dictionary<string, object> AnalyticsProperties { get; set; }

        public int TwitterPopupGemsReward { get; set; }

        public string TwitterPostUrl { get; set; }

        public string TwitterPostText { get; set; }

        public VendingMachineState VendingMachineState { get; set; }

        public bool IsAbleToClickOnVendingMachine { get; set; }

        /// <summary>
        /// Theme selection logic for carrot king & amanda
        /// </summary>

        public List<byte> ThemeSelectionList { get; set; }

        public bool IsSelectionRefreshable { get; set; }

        public int? NextThemeUnlockScore { get; set; }

        public BKResource RefreshPrice { get; set; }

        public TournamentLoginData TournamentLoginData { get; set; }

        public ChallengeLoginData ChallengeLoginData { get; set; }

        public LayoutGameOperation LayoutGameOperation { get; set; }

        public int NumberOfCompletedMiniGames { get; set; }

        public FriendshipPrizeData FriendshipPrizeData { get; set; }

        public bool? ShowFriendIcon { get; set; }

        public bool? ShowLandmarkIcon { get; set; }

        public EnergySettings CurrentEnergySettings { get; set; }

        public List<int> LocalQuestItemTiles { get; set; }

        public List<int> MingleQuestItemTiles { get; set; }

        public Dictionary<string, object> SessionStartAnalyticsProperties { get; set; }

        public bool IsFirstBoxPriceAllowed { get; set; }

        public List<int> IdolsTypeOrder { get; set; }

        public long? RevengeTimeEndTimeStamp { get; set; }

        public BasePlayer FriendRequestPlayer { get; set; }

        public List<BasePlayer> MyInviters { get; set; }

        public BKResource RoundIncome { get; set; }

        public BKResource MaxRoundIncome { get; set; }

        public byte LandmarksCap { get; set; }

        public int? NextLandmarksCapScore { get; set; }

        public bool IsAbleToClickOnBuildingToShowLandmarks { get; set; }

        public int? NextBunnyScore { get; set; }

        public BKResource CollectibleBunniesResources { get; set; }

        public BoardKings.LevelUp.Communication.UpgradePerkPopupData UpgradePerkPopupData { get; set; }

        public int RoundsCount { get; set; }

        public int? CopOfferPrice { get; set; }

        public LayoutMap LayoutMap { get; set; }

        public List<BoardKings.Multipliers.MultiplierSetting> AvailableMultiplierSettings { get; set; }

        public int MultiplierId { get; set; }

        public BoardKings.Multipliers.MultiplierOutOfRollsStrategy MultiplierOORStrategy { get; set; }

        public Dictionary<BoardKings.Path.Data.DistrictType, string> DistrictNames { get; set; }

        public int CardsIncomeMultiplier { get; set; }

        public override string ToString()
        {
            return "UserId:" + Key + " BoardData:" + Board + " PlayerData:" + Player;
        }
    }
}
