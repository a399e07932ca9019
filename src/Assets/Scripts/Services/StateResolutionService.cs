/*
 * Assembles a ServerResponseLogin locally, without a server call, so the result has the shape of a
 * login response. Live state such as the board, player, resources, inventory, vending machine,
 * landmarks, population, progression, tournament, challenge, layout and multiplier data is read
 * from the injected models and services at call time. Data only the server provides, such as login
 * rewards, session and travel numbers, name rules, shop, analytics, Twitter and friend data, is
 * copied from SessionModel.LastLoginResponse. That response and its MetaData are dereferenced
 * directly, so a login must already have been stored. Each call creates a new response object.
 */
using BoardKings.Building;
using BoardKings.Game.Communication;
using BoardKings.Game.Session;
using BoardKings.Gatcha;
using BoardKings.Inventory;
using BoardKings.Landmarks;
using BoardKings.Layouts;
using BoardKings.Navigation;
using System;
using System.Linq;
using BK.FriendConnector;
using BoardKings.Board;
using BoardKings.Economy;
using BoardKings.LoginSettings;
using BoardKings.Player;
using BoardKings.Promotion;
using BoardKings.Quests;
using BoardKings.Steal;
using BoardKings.TrainSystem;
using BoardKings.Shop;
using BoardKings.Board.Services;
using BoardKings.Challenge;
using BoardKings.LayoutGame;
using BoardKings.Police;
using BoardKings.Population;
using BoardKings.Progression;
using BoardKings.Tournament;
using UnityEngine;
using BoardKings.Shop.Mock;
using BoardKings.Twitter;

namespace BoardKings.Services
{
    /// <summary>
    /// Builds a login response that mirrors the current client-side state,
    /// taken from the local models and from the last login response.
    /// </summary>
    public class StateResolutionService : IStateResolutionService
    {
        [Inject] public ISessionModel SessionModel { get; private set; }
        [Inject] public ILandingQuestManager LandingQuestManager { get; private set; }
        [Inject] public IPromotionManager PromotionManager { get; private set; }
        [Inject] public INavigationService NavigationService { get; private set; }
        [Inject] public IFriendshipPrizeService FriendshipPrizeService { get; private set; }
        [Inject] public IBoardModel BoardModel { get; private set; }
        [Inject] public IPlayerModel PlayerModel { get; private set; }
        [Inject] public IInventoryModel InventoryModel { get; private set; }
        [Inject] public IVendingMachineModel VendingMachineModel { get; private set; }
        [Inject] public ITrainSystemService TrainSystemService { get; private set; }
        [Inject] public ILandmarkService LandmarkService { get; private set; }
        [Inject] public ILoginSettingsModel LoginSettingsModel { get; private set; }
        [Inject] public IQuestModel QuestModel { get; private set; }
        [Inject] public ILayoutQuestService LayoutQuestService { get; private set; }
        [Inject] public IKingStealModel KingStealModel { get; private set; }
        [Inject] public IResourcesModel ResourcesModel { get; private set; }
        [Inject] public IPopulationService PopulationService { get; private set; }
        [Inject] public IProgressionService ProgressionService { get; private set; }
        [Inject] public ITournamentCampaignService TournamentCampaignService { get; private set;}
        [Inject] public IChallengeService ChallengeService { get; private set; }
        [Inject] public ILayoutGameService LayoutGameService { get; private set; }
        [Inject] public ILocalPlayerPoliceModel LocalPlayerPoliceModel { get; private set; }
        [Inject] public ILayoutProvider LayoutProvider { get; private set; }
        [Inject] public IMultiplierService MultiplierService { get; private set; }
        [Inject] public IEnergyModel EnergyModel { get; private set; }

        public ServerResponseLogin GetState()
        {
            ServerResponseLogin serverResponse = new ServerResponseLogin();

            // The status is set to OK unconditionally; nothing here reflects a real server result.
            serverResponse.Result = ServerResponseStatusType.OK;
            ServerResponseLogin lastLogin = SessionModel.LastLoginResponse;
            serverResponse.Key = SessionModel.PlayerKey;
            // The timestamp comes from the device's local clock via DateTime.Now, not from a
            // server.
            serverResponse.ServerTimestamp = DateTime.Now.Ticks;

            // Landing Data
            if (LandingQuestManager.HasCopToPurchase()) //(Quest Data)
            {
                // A landing quest is filled only when a cop can be bought; otherwise the field
                // keeps its default.
                serverResponse.LandingQuest = new LandingQuest
                {
                    LandedBuildingType = BuildingType.Police,
                    Price = new BKResource() { PremiumCurrency = LandingQuestManager.CopGemPrice() }
                };
            }

            serverResponse.InviteMetaData = lastLogin.InviteMetaData;
            serverResponse.FriendshipPrizeData = FriendshipPrizeService.PrizeData;
            serverResponse.ShowFriendIcon = null;          // allways revert back to the default   = null.
            serverResponse.ShowLandmarkIcon = null;        // allways revert back to the default   = null.

            serverResponse.Board = BoardModel.BoardData;
            // The player is cloned first, then its Resources are replaced, so the returned
            // resources come from ResourcesModel's real resources rather than the player data.
            serverResponse.Player = PlayerModel.GetPlayerDataClone();
            serverResponse.Player.Resources = ResourcesModel.GetRealPlayerResourcesClone();
            // RevengeList and RandomAttackTarget are null when there is no TravelToRemoteData;
            // TwitterPopupMode is always null, and only IsPushEnabled comes from the last login.
            serverResponse.MetaData = new PlayerMetaData
            {
                AvailableAvatars = InventoryModel.InventoryData.GetInventoryAvatarState(),
                AvailableBoardSkins = InventoryModel.InventoryData.UnlockedThemeIds.ToList(),
                AvailableDice = InventoryModel.InventoryData.GetUnlockedDieIds().ToList<int>(),
                CurrentDice = InventoryModel.SelectedDiceId,
                IsVendingMachineUnlocked = VendingMachineModel.IsGatchaUnlocked,
                RevengeList = TrainSystemService.TravelToRemoteData == null ? null : TrainSystemService.TravelToRemoteData.RevengeList,
                RandomAttackTarget = TrainSystemService.TravelToRemoteData == null ? null : TrainSystemService.TravelToRemoteData.RandomTarget,
                IsPushEnabled = lastLogin.MetaData.IsPushEnabled,               //Meta-Data
                TwitterPopupMode = null,
                AvailableLandmarks = LandmarkService.OwnedLandmarks,
            };

            serverResponse.CurrentEnergySettings = EnergyModel.EnergySettings;
            // ToList builds a new list from the copied upgrade data.
            serverResponse.Quests = QuestModel.CopyBuildingUpgradeData().ToList();          //Quest Data
            serverResponse.RemoteBoardOwner = BoardModel.BoardOwner;                              // Remote
            serverResponse.RemotePlayerDice = InventoryModel.RemoteDiceId;
            serverResponse.RemoteBoardTileData = BoardModel.CurrenMingleTileTypeDistribution;
            // The quest collectible tiles go to exactly one of the two fields: LocalQuestItemTiles
            // on the player's own board, MingleQuestItemTiles otherwise, with the other field set
            // to null.
            serverResponse.LocalQuestItemTiles = BoardModel.IsOwnBoard ? LayoutQuestService.QuestCollectibleTiles : null;
            serverResponse.MingleQuestItemTiles = BoardModel.IsOwnBoard ? null : LayoutQuestService.QuestCollectibleTiles;
            // The as cast yields null when the stored settings are not a LoginSettingsData.
            serverResponse.CurrentSettings = LoginSettingsModel.LoginSettings as LoginSettingsData; //LoginSettings (Common)
            serverResponse.CarrotKingPlayer = KingStealModel.CurrentKing;                 // Steal State
            serverResponse.RollsToUnlockKing = KingStealModel.RollsToUnlock;
            serverResponse.CarrotKingSkins = KingStealModel.StealSelection;

            serverResponse.LoginRewards = lastLogin.LoginRewards;          // Login Rewards
            serverResponse.SessionNumber = lastLogin.SessionNumber;        // Session number
            serverResponse.TravelNumber = lastLogin.TravelNumber;          // Travel number
            serverResponse.ForbiddenWords = lastLogin.ForbiddenWords;      // forbidden words
            serverResponse.NameRegex = lastLogin.NameRegex;                // name regex
            serverResponse.PlayersInTutorial = lastLogin.PlayersInTutorial;
            serverResponse.CurrentPremiumShop = lastLogin.CurrentPremiumShop; //Shop result
            serverResponse.OwnedBoard = BoardModel.OwnedBoardData;
            serverResponse.AnalyticsProperties = lastLogin.AnalyticsProperties; //Analytics settings
            serverResponse.SessionStartAnalyticsProperties = lastLogin.SessionStartAnalyticsProperties;
            serverResponse.TwitterPopupGemsReward = lastLogin.TwitterPopupGemsReward;
            serverResponse.TwitterPostText = lastLogin.TwitterPostText;
            serverResponse.TwitterPostUrl = lastLogin.TwitterPostUrl;
            // The model's refresh TimeSpan is stored as ticks; this nested IsFirstBoxPriceAllowed
            // comes from the model, while the top-level one below is copied from the last login.
            serverResponse.VendingMachineState = new VendingMachineState()
            {
                VendingMachineBoxes = VendingMachineModel.MachineSlots,
                TicksToNextVendingMachineRefresh = VendingMachineModel.TimeToNextRefresh.Ticks,
                IsFirstBoxPriceAllowed = VendingMachineModel.IsGatchaFirstBoxState,
                VendingMachineId = VendingMachineModel.VendingMachineId,
                FirstBoxPrice = VendingMachineModel.FirstBoxStatePrice
            };
            serverResponse.IsAbleToClickOnVendingMachine = lastLogin.IsAbleToClickOnVendingMachine;
            serverResponse.IsFirstBoxPriceAllowed = lastLogin.IsFirstBoxPriceAllowed;
            serverResponse.IdolsTypeOrder = lastLogin.IdolsTypeOrder;
            serverResponse.RevengeTimeEndTimeStamp = lastLogin.RevengeTimeEndTimeStamp;     //Revenge
            serverResponse.FriendRequestPlayer = lastLogin.FriendRequestPlayer;       //FriendConnector
            serverResponse.MyInviters = lastLogin.MyInviters;                         //Friend inviters instead of friends
            serverResponse.RoundIncome = ResourcesModel.CurrentIncome;
            serverResponse.MaxRoundIncome = ResourcesModel.IdealIncome;
            // The landmark cap is narrowed to byte for the response field.
            serverResponse.LandmarksCap = (byte)LandmarkService.LandmarksCap;
            serverResponse.NextLandmarksCapScore = LandmarkService.NextLandmarksCapScore;
            serverResponse.IsAbleToClickOnBuildingToShowLandmarks = lastLogin.IsAbleToClickOnBuildingToShowLandmarks;
            serverResponse.NextBunnyScore = PopulationService.NextBunnyScore;                     // Population
            serverResponse.CollectibleBunniesResources = PopulationService.ServerSyncedCollectiblePool;
            serverResponse.UpgradePerkPopupData = ProgressionService.UpgradePerkPopupData;       // Progression perks
            serverResponse.TournamentLoginData = TournamentCampaignService.TournamentData;       // Tournament Campaign
            serverResponse.ChallengeLoginData = ChallengeService.ChallengeData;                 // Challenges
            serverResponse.LayoutGameOperation = LayoutGameService.PendingOperation;            // Layout Game
            serverResponse.RoundsCount = TrainSystemService.RoundsCount;                        // rounds count
            // A refresh price above zero is sent as is; zero or negative becomes null, e.g. 0
            // gives null and 25 gives 25.
            serverResponse.CopOfferPrice = LocalPlayerPoliceModel.PoliceRefreshOfferPrice > 0 ? LocalPlayerPoliceModel.PoliceRefreshOfferPrice : (int?) null;
            serverResponse.LayoutMap = LayoutProvider.LayoutMap;                                // Board map
            serverResponse.AvailableMultiplierSettings = MultiplierService.MultiplierSettings;
            serverResponse.MultiplierId = MultiplierService.CurrentMultiplierId;
            serverResponse.MultiplierOORStrategy = MultiplierService.OutOfRollsStrategy;
            return serverResponse;
        }
    }
}
