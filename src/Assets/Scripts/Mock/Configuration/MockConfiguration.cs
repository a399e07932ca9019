/*
 * Holds the settings used by the mock game server and mocked features, with defaults filled in by
 * the constructor. The active instance is not built here: Instance loads a ScriptableMockSettings
 * resource and returns the MockConfiguration it holds. Properties the constructor leaves alone
 * keep the language defaults, null for reference types and false or zero for values. Readers must
 * therefore cope with missing sub-configurations such as PlayerResources, Promotions or
 * EnergySettings.
 */
using System.Collections.Generic;
using BoardKings.Building;
using BoardKings.Challenge.Mock;
using BoardKings.Game.ServerMock.Server;
using BoardKings.Landmarks.Data;
using BoardKings.Layouts;
using BoardKings.LayoutGame;
using BoardKings.LoginSettings;
using BoardKings.LoginSettings.Mock;
using BoardKings.Mock;
using BoardKings.MissonQuest.Mock;
using BoardKings.Navigation;
using BoardKings.Promotion.Mock;
using BoardKings.Shop.Mock;
using BoardKings.StickerSystem;
using BoardKings.Tournament.Data;
using BoardKings.Twitter;
using BoardKings.Tutorial;
using UnityEngine;

namespace BoardKings.Tutorial
{
    using BoardKings.LevelUp.Communication;
    using BoardKings.Multipliers;
    using System.Collections.Generic;

    public class MockConfiguration
    {
        /// <summary>
        /// Shared by the tournament and challenge mock configurations as their trial bundle id.
        /// </summary>
        private const string TOURNAMENT_BUNDLE_ID = "Seasonal_Campaign";

        /// <summary>
        /// These three public fields are not set by the constructor, so they keep their default
        /// values unless something assigns them.
        /// </summary>
        public MockBoardConfiguration BoardConfiguration;
        public LayoutGameData LayoutGameData;

        public LayoutGameOperation LayoutGameOperation;

        public MockConfiguration()
        {
            // Gatcha gets its own default configuration. The rate-us, promotion and friendship
            // popup flags all start false, and MockServerResponseDelay starts at 0.
            Gatcha = new MockGatchaConfiguration();
            ShowRateUs = false;
            ShowPromotion = false;
            ShowFriendshipInvitation = false;
            MockServerResponseDelay = 0;
            FriendIconState = FriendIconStateEnum.Show;
            UseLandmarkBonusType = false;
            LandmarkBonusType = LandmarkBonusType.LandEnergy;
            IsAbleToClickOnBuildingToShowLandmarks = true;
            IsHUDLandmarksButtonActive = false;
            LandmarksCap = 3;
            NextLandmarksCapScore = 200;
            // The default shop has exactly one special offer, built with its own default settings.
            // AlternateShops is an empty array rather than null, so code can enumerate it without
            // a null check.
            MockShopConfiguration = new MockShopConfiguration
            {
                ShopSetupType = MockShopSetupType.Default,
                SpecialOfferConfigurations = new MockShopSpecialOfferConfiguration[]
                {
                    new MockShopSpecialOfferConfiguration()
                }
            };
            AlternateShops = new MockShopConfiguration[0];
            // Multipliers are active by default, but with an empty settings list and id 0.
            MultipliersMockConfiguration = new MultipliersMockConfiguration
            {
                IsActive = true,
                OutOfRollsStrategy = MultiplierOutOfRollsStrategy.DontChange,
                MultiplierSettings = new List<MultiplierSetting>(),
                MultiplierId = 0,
            };

            // The tournament and challenge mocks use the same numbers: inactive, score 200 against
            // a minimum of 150, first on the leaderboard, TrialEventEndInSeconds 12 and
            // TimeTillEndToShowTimerBarInSeconds 6. The timer bar threshold is therefore half the
            // event length. The challenge mock also sets a SinglePlayer type and an Active state,
            // separate from its TrialActive flag.
            TournamentMockConfiguration = new TournamentMockConfiguration
            {
                TrialBundleId = TOURNAMENT_BUNDLE_ID,
                TrialActive = false,
                TrialScore = 200,
                TrialMinimumScore = 150,
                TrialDescription = "Tournament",
                InTrialLeaderboard = true,
                TrialEventEndInSeconds = 12,
                TrialEventEndOnLeaderboardRefreshInSeconds = 0,
                TimeTillEndToShowTimerBarInSeconds = 6,
                PositionInLeaderboard = 1
            };

            ChallengeMockConfiguration = new ChallengeMockConfiguration
            {
                TrialBundleId = TOURNAMENT_BUNDLE_ID,
                TrialActive = false,
                TrialScore = 200,
                TrialMinimumScore = 150,
                TrialDescription = "Challenge",
                InTrialLeaderboard = true,
                TrialEventEndInSeconds = 12,
                TrialEventEndOnLeaderboardRefreshInSeconds = 0,
                TimeTillEndToShowTimerBarInSeconds = 6,
                PositionInLeaderboard = 1,
                ChallengeType = BoardKings.Trial.Data.TrialTypes.SinglePlayer,
                ChallengeState = BoardKings.Tournament.Data.TournamentStateType.Active
            };

            LayoutQuestMockConfiguration = new LayoutQuestMockConfiguration
            {
                EnableLayoutQuest = false,
                ItemsRequired = 10,
                ItemsPerBoard = 2,
                ItemsStartWith = 0,
            };

            // Terms of use start inactive, with IsSkippable set and a download address given.
            TermsOfUseMockConfiguration = new TermsOfUseMockConfiguration()
            {
                IsActive = false,
                IsSkippable = true,
                TermsDownloadUrl = "https://qa-repo.example/TermsOfUse_Version_1.0.0.txt"
            };

            // Hyper power is on by default, with a fresh MultiplierSetting and a 1.24 energy
            // multiplier.
            HyperPowerMockConfiguration = new HyperPowerMockConfiguration
            {
                IsFeatureOn = true,
                DurationInMinutes = 1110,
                EnergyMultiplier = 1.24f,
                Multiplier = new MultiplierSetting()
            };

            // All three mock services start as up.
            MockServerServicesStateConfiguration = new MockServerServicesStateConfiguration()
            {
                IsEventServiceUp = true,
                IsFriendsServiceUp = true,
                IsTrialServiceUp = true,
            };
        }

        public static MockConfiguration Instance
        {
            // Each read calls Resources.Load again and returns that asset's MockConfiguration, not
            // an instance built by this constructor. It needs an asset of that type under that
            // resource name, and throws a NullReferenceException if none loads.
            get { return Resources.Load<ScriptableMockSettings>("MockEmbeded").MockConfiguration; }
        }

        public MockPlayerResourcesConfiguration PlayerResources { get; set; }
        public MockGatchaConfiguration Gatcha { get; set; }
        public bool ShowRateUs { get; set; }
        public MockPromotionPopupData[] Promotions { get; set; }
        public bool ShowPromotion { get; set; }
        public NavigationOffer NavigationOffer { get; set; }
        public bool ShowNavigationOffer { get; set; }
        public TwitterPopupModeType TwitterPopupMode { get; set; }
        public bool ShowFriendshipInvitation { get; set; }
        public FriendIconStateEnum FriendIconState { get; set; }
        public bool UseLandmarkBonusType { get; set; }
        public LandmarkBonusType LandmarkBonusType { get; set; }
        public float MockServerResponseDelay { get; set; }
        public bool IsAbleToClickOnBuildingToShowLandmarks { get; set; }

        public int LandmarksCap { get; set; }
        public int NextLandmarksCapScore { get; set; }
        public bool IsHUDLandmarksButtonActive { get; set; }

        /// <summary>
        /// Left unset by the constructor, so it is null until something fills it.
        /// </summary>
        public List<AvailablePerkTypes> AvailablePerks { get; set; }

        public MockOccupyQuestsConfiguration OccupyQuestsMockConfiguration { get; set; }
        public TournamentMockConfiguration TournamentMockConfiguration { get; set; }
        public ChallengeMockConfiguration ChallengeMockConfiguration { get; set; }
        public LayoutQuestMockConfiguration LayoutQuestMockConfiguration { get; set; }
        public MultipliersMockConfiguration MultipliersMockConfiguration { get; set; }
        public EnergySettings EnergySettings { get; set; }
        public EnergySettings NextLevelEnergySettings { get; set; }
        public PerksTimersSettingsMockConfiguration PerksTimersSettings { get; set; }
        public TermsOfUseMockConfiguration TermsOfUseMockConfiguration { get; set; }
        public MockShopConfiguration MockShopConfiguration { get; set; }
        public MockShopConfiguration[] AlternateShops { get; set; }
        public bool ShowStealProtection { get; set; }
        public HyperPowerMockConfiguration HyperPowerMockConfiguration { get; set; }
        public MockPlatformersConfiguration MockPlatformersConfiguration { get; set; }
        public int CardIncomeMultiplier { get; set; }
        public CrmTileType CrmTileType { get; set; }
        public MockServerServicesStateConfiguration MockServerServicesStateConfiguration { get; set; }
        public MockStickerBookConfiguration MockStickerBookConfiguration { get; set; }

        /// <summary>
        /// Pairs an upgrade perk type with whether it is available; AvailablePerks holds these
        /// pairs.
        /// </summary>
        public class AvailablePerkTypes
        {
            public UpgradePerkType PerkType { get; set; }
            public bool IsAvailable { get; set; }
        }

        /// <summary>
        /// Type of FriendIconState, which the constructor sets to Show.
        /// </summary>
        public enum FriendIconStateEnum
        {
            Show,
            Hide,
            Hidden
        }
    }
}
