/*
 * Answers client requests locally in place of a game server, keeping one saved player whose state
 * each request reads, changes and writes back. Most request methods reload the save through
 * GetDefaultPlayerSaveId into _playerData, refill energy where moves cost it, apply the rules,
 * call SavePlayerData, and fill a response created OK. The private helpers for cops, buildings,
 * piggy banks and energy read _playerData rather than a parameter, so they need it loaded first.
 * Some calls depend on earlier ones: GoToBoard stores the board and tiles that attack throws walk,
 * and StartIAPTransaction stores the bundle that validation and cancel look up.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BoardKings.Appsflyer.Communication;
using BoardKings.Appsflyer.Data;
using BoardKings.Board.Data;
using BoardKings.Building;
using BoardKings.Cards;
using BoardKings.Dice.Communication;
using BoardKings.Economy;
using BoardKings.Game.Communication;
using BoardKings.Game.Communication.Leaderboards;
using BoardKings.Game.ServerMock.Server.Utils;
using BoardKings.Gatcha;
using BoardKings.Gatcha.Communication;
using BoardKings.LoginSettings;
using BoardKings.Mingleboard;
using BoardKings.Mingleboard.Data;
using BoardKings.MiniGames.PiggyBank.Communication.ServerObjects;
using BoardKings.Path.Data;
using BoardKings.Player;
using BoardKings.Police.Communication;
using BoardKings.Quests;
using BoardKings.Shop;
using BoardKings.Steal.Communication;
using BoardKings.Themes.Communication;
using BoardKings.Timing;
using BoardKings.Twitter.Communication;
using BoardKings.VideoReward.Communication;
using BoardKings.GUI.Invite.Communication;
using BoardKings.GUI.Leaderboard.Communication;
using BoardKings.GameSettings.Communications;

using UnityEngine;
using MideRel.Extensions;
using MideRel.Logs;
using BoardKings.Themes;
using BoardKings.Billing.Communication;
using BoardKings.GUI.Shop.Communication.ServerObjects;
using BoardKings.GUI.Popup.Communication;
using BoardKings.Game.Configuration;
using BoardKings.LoginSettings.Mock;
using BoardKings.Tutorial;
using BoardKings.Services;
using BoardKings.StickerSystem;
using MideRel.Configuration.Data;

namespace BoardKings.Game.ServerMock.Server
{
    public partial class MockServer: IMockServer
    {
        /// <summary>
        /// Premium added by every share-reward request, also sent on login as
        /// TwitterPopupGemsReward so the amount the popup promises matches the grant.
        /// </summary>
        private const int TWITTER_POPUP_PREMIUM_REWARD = 150;
        /// <summary>
        /// Each dice throw lowers RollsToUnlockSteal by this much, floored at zero, so with 1 a
        /// count of 3 needs three throws to reach 0 and open the king's skins.
        /// </summary>
        private const int REDUCE_KING_ROLLS = 1;
        /// <summary>
        /// Length of the victims array built by GenerateStealVictims: one slot holds the carrot
        /// king and the others are filled from pre-generated or random players.
        /// </summary>
        private const int STEAL_VICTIM_COUNT = 3;
        /// <summary>
        /// Slot the king takes among the victims on a lost steal or when no steal index was sent;
        /// also the avatar used when the tutorial ends without one.
        /// </summary>
        private const byte DEFULAT_KING_INDEX = 0;        
        /// <summary>
        /// Number of bots generated for the login response while the player is still on the
        /// tutorial.
        /// </summary>
        private const int TUTORIAL_RANDOM_BOTS = 5;
        private const string END_TUTORIAL_STRING = "EndTutorial";
        /// <summary>
        /// Reloaded at the start of most request methods; helpers such as GetNewCopsIndex,
        /// TryFixPiggyBank and RecalculatePlayerEnergy read it, so it must hold the current save
        /// before they run.
        /// </summary>
        private MockServerPlayerData _playerData;

        /// <summary>
        /// Save id returned by GetDefaultPlayerSaveId unless a subclass overrides it, so every
        /// request of this class reads and writes this one save.
        /// </summary>
        private const string DEFAULT_PLAYER = "default dana";

        /// <summary>
        /// Static cursor into the CardType values for GetSequentialCard, shared by all instances
        /// and wrapped with modulo so it cycles through the enum.
        /// </summary>
        private static int _cardIndex = 0;
        /// <summary>
        /// Card types that carry a throw result of their own (GenerateRandomMoveCard), and the pool
        /// a random move card is drawn from.
        /// </summary>
        private static readonly CardType[] _moveCardTypes = new []
        {
            CardType.MoveToAirPort, CardType.MoveToGo, CardType.MoveToPolice, CardType.MoveToSteal, CardType.ThrowDice, CardType.RainingDice, CardType.MoveToOccupied,
        };
        /// <summary>
        /// Pool a random resource card is drawn from; Cash has a gain in
        /// GenerateRandomResourceCard's table but is not listed here, so a random draw never yields
        /// it.
        /// </summary>
        private static readonly CardType[] _resourceCardTypes = new[] { CardType.Keys, CardType.Cop, CardType.Energy, CardType.Premium };

        /// <summary>
        /// True when the saved vending machine tile index equals the player's current tile; login
        /// uses it for the player's state flags and the vending machine state.
        /// </summary>
        bool IsCurrentlyOnVendingMachine
        {
            get { return _playerData.VendingMachineIndex == _playerData.PlayerData.CurrentTile; }
        }

        /// <summary>
        /// The upgrade's response passes through PendLevelUpPerks before it returns to the caller.
        /// </summary>
        public virtual ServerResponseBuildingUpgrade MockUpgrade(ServerRequestBuildingUpgrade buildingData)
		{
			return PendLevelUpPerks(InternalUpgrade(buildingData));
		}

        /// <summary>
        /// Energy is refilled before the handler runs so it sees the balance the elapsed time has
        /// earned; newQuests, when given, goes to the handler as it stands.
        /// </summary>
        protected ServerResponseBuildingUpgrade InternalUpgrade(ServerRequestBuildingUpgrade buildingData, List<BuildingUpgradeData> newQuests = null)
		{
			_playerData = MockServerPlayerData.GetPlayerData(GetDefaultPlayerSaveId());
			RecalculatePlayerEnergy(_playerData.PlayerData);

			return MockBuildingUpgradeHandler.HandleMockUpgrade(_playerData, buildingData, GetLoginSettingsData(), newQuests);
		}

		/// <summary>
		/// Charges the price of PoliceLandingQuest, then may place a new cop, both before the save
		/// so they persist; the returned landing quest is a fresh Police quest priced at 300
		/// premium.
		/// </summary>
		public virtual ServerResponseLandingQuestPurchase MockLandingQuestPurchase(ServerRequestLandingQuestPurchase LandingQuestPurchaseData)
		{
			var response = new ServerResponseLandingQuestPurchase();
			_playerData = MockServerPlayerData.GetPlayerData(GetDefaultPlayerSaveId());
			_playerData.PlayerData.Resources -= PoliceLandingQuest().Price;
			response.CurrentResources = _playerData.PlayerData.Resources.Clone();
			response.NewCopPosition = GetNewCopsIndexIfNeeded();
			_playerData.SavePlayerData();
			response.LandingQuest = new LandingQuest();
			response.LandingQuest.LandedBuildingType = BuildingType.Police;
			response.LandingQuest.Price = new BKResource() { PremiumCurrency = 300 };

			return response;
		}

	    /// <summary>
	    /// Answers with a fixed organic attribution and an empty parameter list; no player state is
	    /// read or changed.
	    /// </summary>
	    public ServerResponseSetAttributionData MockSendAttributionData(ServerRequestSetAttributionData requestAttributionData)
	    {
	        var response = this.CreateOkResponse<ServerResponseSetAttributionData>();
            response.AppsFlyerId = "MOCK_APPSFLYER_ID";
            response.IsOrganic = true;
            response.AttributionData = new List<DynamicParameter>();

            return response;
	    }

        // the saved player keeps the version agreed to; Continue on a skippable version keeps nothing (the next login asks again)
        public BaseServerResponse MockSetTermsOfUse(ServerRequestTermsOfUse request)
        {
            if (request.Status == TermsOfUseStatusType.Agree)
            {
                _playerData = MockServerPlayerData.GetPlayerData(GetDefaultPlayerSaveId());
                _playerData.AgreedTermsOfUseVersion = request.TermsOfUseVersion;
                _playerData.SavePlayerData();
            }
            return this.CreateOkResponse<BaseServerResponse>();
        }

        // the saved player's whole state: the board, the resources, the quests and the position
        public BaseServerResponse MockGetFullUpdate(BaseServerRequest request)
        {
            // Board and resources go out through Clone, while the quest list is the saved list
            // itself.
            _playerData = MockServerPlayerData.GetPlayerData(GetDefaultPlayerSaveId());
            var response = this.CreateOkResponse<BaseServerResponse>();
            response.FullPlayerBoard = _playerData.BoardData.Clone();
            response.FullPlayerResources = _playerData.PlayerData.Resources.Clone();
            response.FullQuests = _playerData.CurrentQuests;
            response.NewPlayerPosition = _playerData.PlayerData.CurrentTile;
            return response;
        }

        /// <summary>
        /// Each call adds the reward again; nothing here limits how often it is granted.
        /// </summary>
        public ServerResponseTwitterRewards MockGetTwitterShareRewards(ServerRequestTwitterRewards request)
        {
			_playerData = MockServerPlayerData.GetPlayerData(GetDefaultPlayerSaveId());
            var playerData = _playerData.PlayerData;
            playerData.Resources.PremiumCurrency += TWITTER_POPUP_PREMIUM_REWARD;

            var response = this.CreateOkResponse<ServerResponseTwitterRewards>();
            response.CurrentResources = playerData.Resources.Clone();
			_playerData.SavePlayerData();
            return response;
        }

        public virtual ServerResponseDiceThrow MockThrow(ServerRequestThrowDice requestThrowDice)
        {
            return InternalDiceThrow(requestThrowDice);
        }

        /// <summary>
        /// Optional arguments let a caller fix the dice, the card drawn and whether gains and
        /// progression apply; MockThrow passes none of them, so the roll is random and gains are
        /// on.
        /// </summary>
        protected ServerResponseDiceThrow InternalDiceThrow(ServerRequestThrowDice requestThrowDice, List<byte> results = null, CardData receivedCard = null, bool withGains = true, bool withProgression = false)
        {
            // Read before the player is loaded; used below for the vending machine's unlock score
            // and the king's skins.
            var loginSettings = GetLoginSettingsData();

            _playerData = MockServerPlayerData.GetPlayerData(GetDefaultPlayerSaveId());
            // Refill comes before the throw so the energy the time has earned is counted before
            // gains are added.
            RecalculatePlayerEnergy(_playerData.PlayerData);

            PlayerData playerData = _playerData.PlayerData;
            var boardData = _playerData.BoardData;


            var responseData = this.CreateOkResponse<ServerResponseDiceThrow>();

            // A debug result sent by the client takes precedence over results passed in by a
            // caller.
            if (requestThrowDice.DebugDiceResult != null)
            {
                results = requestThrowDice.DebugDiceResult;
            }

            if (!MideRel.Extensions.CollectionExtensions.IsNullOrEmpty(results))
            {
                responseData.DiceResults = results;
            }
            else
            {
                // UnityEngine.Random.Range with ints excludes the upper bound, so each die is 1 to
                // 6.
                responseData.DiceResults.Add((byte)UnityEngine.Random.Range(1, 7));
                responseData.DiceResults.Add((byte)UnityEngine.Random.Range(1, 7));
            }


            // Sum of all dice is the number of tiles walked; for example 3 and 5 walk 8 tiles.
            int traversedTiles = 0;

            if (responseData.DiceResults != null)
            {
                foreach (byte dice in responseData.DiceResults)
                {
                    traversedTiles += dice;
                }
            }


            // IsDouble is true only for two equal dice, so 4 and 4 count as a double while three
            // or more dice never do.
            var traverseConfig = new MockBoardTraversalConfig()
            {
                BoardData = boardData,
                CurrentOnBoardIndex = playerData.CurrentTile,
                TraversedTiles = traversedTiles,
                LoginSettings = GetLoginSettingsData(),
                IsDouble = IsDouble(responseData.DiceResults),
                DoGain = withGains,
                WithProgression = withProgression
            };

            BoardTraverseResult result = MockBoardTraverser.TraverseBoard(traverseConfig);
            // The multiplier chosen in the request is applied to the traversal result before its
            // resources are added to the player.
            ApplyRollMultiplier(result, requestThrowDice.MultiplierId);

            // Moves the player to the landing tile and adds the gains, so everything below that
            // reads CurrentTile sees the new position.
            ApplyGameResourceToPlayerData(playerData, result);

            
            responseData.PassbyBonuses = result.StepsGain;

            responseData.LandedTileBonus = result.LandGain;
            responseData.NewPosition = result.CurrentOnBoardIndex;
            responseData.CarrotKingPlayer = _playerData.CarrotKingPlayer;
            // Set to the fines still owed; the Police branch below clears it after paying them out
            // on the same throw.
            responseData.AvailableJailFine = playerData.JailFinesReceived;

            // Decrement comes before the CarrotKing check, so a throw that brings the count from 1
            // to 0 and lands on the king already gets skins.
            _playerData.RollsToUnlockSteal = Mathf.Max(0, _playerData.RollsToUnlockSteal - REDUCE_KING_ROLLS);
            responseData.RollsToUnlockKing = _playerData.RollsToUnlockSteal;


            responseData.LandedBuilding = result.LandedOnBuilding;
            BKResource drawnCardGain = new BKResource();

            if (responseData.LandedBuilding == BuildingType.Airport)
            {
                // The random friend is stored as the attack target so later calls can act on the
                // same player the response names.
                responseData.RandomDestination = FakeFacebook.Friends.GetRandom();
                responseData.RevengeList = GetRevengeList();
                _playerData.PlayerMetaData.RandomAttackTarget = responseData.RandomDestination;
            }

            // the vending machine opens to a player whose score reached its settings' unlock score, and stays unlocked (the login says so)
            else if (responseData.LandedBuilding == BuildingType.Gatcha && (_playerData.PlayerMetaData.IsVendingMachineUnlocked
                || playerData.Score >= loginSettings.VendingMachineSettings.MinScoreToUnlockVendingMachine))
            {
                // Unlocked once, the machine stays open even if the score falls below the
                // threshold later.
                _playerData.PlayerMetaData.IsVendingMachineUnlocked = true;
                responseData.VendingMachineBoxes = _playerData.CurrentGatchas.Cast<BaseGatchaData>().ToList();

                // Makes the next box bought free: MockBuyGatcha sets that box's price to zero and
                // clears this flag.
                _playerData.JustLandedOnGatcha = true;
                responseData.IsFirstBoxPriceAllowed = true;

                responseData.TicksToNextVendingMachineRefresh = 150000000;
            }
                
            else if (responseData.LandedBuilding == BuildingType.CarrotKing)
            {
                // The king's minigame offers skins only after enough throws have counted
                // RollsToUnlockSteal down to zero.
                if (_playerData.RollsToUnlockSteal <= 0)
                {
                    
                    responseData.CarrotKingSkins = GetRandomSkins(loginSettings);
                }
            }
            else if (responseData.LandedBuilding == BuildingType.Card)
            {
                // A card given by the caller is used as is and its gain is not held back from
                // CurrentResources; only a card drawn here sets drawnCardGain.
                if (receivedCard == null)
                {
                    receivedCard = GetRandomCard();
                    // For a move card this gain is an empty resource, so only resource cards
                    // change the subtraction below.
                    drawnCardGain = receivedCard.GainedResources;
                }

                responseData.Card = receivedCard;
            }
            else if (responseData.LandedBuilding == BuildingType.Police && !playerData.JailFinesReceived.IsZero)
            {
                // player will get the premium he stole in spots for jail fine
                responseData.GainedJailFineResources = playerData.JailFinesReceived;
                // Fines paid by others are handed over once; both the stored fines and the
                // available fine in the response are reset so they cannot be paid twice.
                playerData.Resources += responseData.GainedJailFineResources;
                responseData.AvailableJailFine = new BKResource();
                playerData.JailFinesReceived = new BKResource();
            }

            // Reads the already updated CurrentTile, so a cop is placed only when the throw ended
            // on a Police building and fewer than four cops are out.
            responseData.NewCopPosition = GetNewCopsIndexIfNeeded();
            if (responseData.LandedBuilding == BuildingType.Police) responseData.LandingQuest = PoliceLandingQuest();

            // Landing on one of the player's own occupied buildings frees it and restores its
            // score.
            TakeBackBuildingIfNeeded(responseData);

            // the sticker book's packs that the roll wins (MockStickerBookHandler: the roll's chance, a pack's tile, a pack card); the
            // tutorial has no sticker book yet
            if (!playerData.IsOnTutorial)
            {
                MockStickerBookHandler.HandleThrowDiceResponse(requestThrowDice, responseData, MockConfiguration.Instance.MockStickerBookConfiguration,
                    _playerData, InjectionBinder.GetInstance<IMultiplierService>());
            }

            // the player is saved with the gain of a card drawn here; the throw answers without it, as the client's card adds it
            responseData.CurrentResources = playerData.Resources - drawnCardGain;

			// One save at the end records the move, the gains, the roll counter, cops and any
			// freed building together.
			_playerData.SavePlayerData();
            return responseData;
        }

        

        /// <summary>
        /// Order matters: energy and quests are refreshed first, the tutorial option and state
        /// flags are applied to the loaded player, and the save happens before the response is
        /// built from it.
        /// </summary>
        public virtual ServerResponseLogin MockLogin(ServerRequestLogin requestLoginData)
        {
            _playerData = MockServerPlayerData.GetPlayerData(GetDefaultPlayerSaveId());
            RecalculatePlayerEnergy(_playerData.PlayerData);
            MockQuestGenerator.CreateMockQuestForMockPlayer(_playerData);
            // A free first box does not carry over to a new session; it needs a fresh landing on
            // the machine.
            _playerData.JustLandedOnGatcha = false;
            _playerData.PlayerData.FacebookId = requestLoginData.FBID;
            // The public id is the save id itself, so the player is identified by the same value
            // that picks the save.
            _playerData.PlayerData.PublicPlayerId = GetDefaultPlayerSaveId();
            ApplyLoginOption(requestLoginData.EndTutorial, requestLoginData.AvatarIndex, requestLoginData.Name, _playerData.PlayerData);
            ApplyPlayerStateFlags(_playerData);

			_playerData.SavePlayerData();

            List<BasePlayer> tutorialPlayers = null;

            // Checked after ApplyLoginOption, so the login that ends the tutorial already gets no
            // bots.
            if (_playerData.PlayerData.IsOnTutorial)
            {
                tutorialPlayers = MockRandomPlayerGenerator.GenerateBots(TUTORIAL_RANDOM_BOTS);
            }

			Dictionary<string, object> propeties = new Dictionary<string, object>() { 
				{ "TestInt", 1 },
				{ "TestString", "TESTING123" }
			};

            // Player, metadata and quests go out as the saved objects, while the board is cloned;
            // a jailed player gets their own data as the remote board owner together with the
            // saved tile distribution, since jail is on a remote board.
            var response = new ServerResponseLogin()
            {
                Result = ServerResponseStatusType.OK,
                Key = Guid.NewGuid().ToString(),
                Player = _playerData.PlayerData,
                MetaData = _playerData.PlayerMetaData,
                Board = _playerData.BoardData.Clone(),
                Quests = _playerData.CurrentQuests,
                ServerTimestamp = GetCurrentServerTimestampInTicks(),
                RemoteBoardOwner = _playerData.PlayerData.IsInJail ? _playerData.PlayerData : null,
                UpgradePerkPopupData = _playerData.PendingPerks,
                RemoteBoardTileData = _playerData.PlayerData.IsInJail ? _playerData.CurrentMingleTileDistribution : null,
                CarrotKingPlayer = _playerData.CarrotKingPlayer,
                RollsToUnlockKing = _playerData.RollsToUnlockSteal,
                PlayersInTutorial = tutorialPlayers,
				CurrentSettings = GetLoginSettingsData(),
                PassByBonuses = null,
				CurrentPremiumShop = GenerateMockShop(),
				AvailableMultiplierSettings = GetAvailableMultiplierSettings(),
				MultiplierId = GetCurrentMultiplierId(),
				MultiplierOORStrategy = GetMultiplierOutOfRollsStrategy(),
				ForbiddenWords = "ass|fuck",
				NameRegex = "^[0-9A-Za-z ]*$",
                VendingMachineState = GenerateVendingMachineState(),
				AnalyticsProperties = propeties,
                TwitterPopupGemsReward = TWITTER_POPUP_PREMIUM_REWARD,
                InviteMetaData = GetInviteMetaData(),
                FriendshipPrizeData = GetFriendsData().Prizes,
                News = GetVisitNews(),
                CopOfferPrice = COP_OFFER_PRICE

            };

            // Set on the settings object after the response is built; it is null when the terms
            // are off or the saved agreed version matches.
            response.CurrentSettings.TermsOfUseSettings = GetTermsOfUseSettings();

            return response;
        }

        // the terms of use that the mock's configuration asks the player to accept (none when off, or when the saved player agreed
        // to their version); a relative download url is a file of the static files server
        private TermsOfUseSettings GetTermsOfUseSettings()
        {
            // Reads the saved player's agreed version below, so it relies on _playerData having
            // been loaded by the login that calls it.
            TermsOfUseMockConfiguration configuration = MockConfiguration.Instance.TermsOfUseMockConfiguration;
            if (!configuration.IsActive)
            {
                return null;
            }

            // Resolving a relative path against the repository url follows System.Uri rules: an
            // absolute download url replaces the base, and a base without a trailing slash loses
            // its last segment.
            var repositoryUrl = new Uri(ConfigurationSettings.Instance.Data.GetConfigurable<StaticFilesServerConfiguration>().RepositoryUrl);
            var settings = new TermsOfUseSettings
            {
                TermsOfUseUrl = new Uri(repositoryUrl, configuration.TermsDownloadUrl).ToString(),
                IsSkippable = configuration.IsSkippable
            };
            // A player who never agreed always gets the settings; null comes back only when a
            // saved version equals the settings' TermVersion.
            return _playerData.AgreedTermsOfUseVersion != null && _playerData.AgreedTermsOfUseVersion == settings.TermVersion ? null : settings;
        }

        private void ApplyPlayerStateFlags(MockServerPlayerData mockPlayerData)
        {
            // Standing on the vending machine tile sets IsCarrotChasing, any other tile sets
            // IsUnoccupied; the flags are replaced, not combined with earlier ones.
            mockPlayerData.PlayerData.StateFlags = IsCurrentlyOnVendingMachine
                ? PlayerStateFlags.IsCarrotChasing 
                : PlayerStateFlags.IsUnoccupied;                
        }

        private VendingMachineState GenerateVendingMachineState()
        {
            // No state is sent unless the player stands on the vending machine tile, matching the
            // flag chosen in ApplyPlayerStateFlags.
            if (!IsCurrentlyOnVendingMachine)
            {
                return null;
            }

            
            // The boxes are the saved ones, so a login shows the same boxes the last gatcha state
            // or landing listed.
            return new VendingMachineState()
            {
                IsFirstBoxPriceAllowed = true,
                TicksToNextVendingMachineRefresh = 150000000,
                VendingMachineBoxes = _playerData.CurrentGatchas.Cast<BaseGatchaData>().ToList()
            };
        }

	    // The login's promotions (promopopupsetup): the mock promotion below, as the promotion popups' data, under an id of its own.
	    public ServerResponsePromotionalPopups MockPromotionalPopupSetup(ServerRequestPromotionalPopups request)
	    {
		    // Only the background, coordinates, gem price, buttons and item bundle are copied; the
		    // gift type, gift amount and background type of the generated data stay behind.
		    PromotionPopupData mockPromotion = GenerateMockPromotionalPopupData();
		    var response = CreateOkResponse<ServerResponsePromotionalPopups>();
		    response.PromotionalPopups = new[]
		    {
			    new BoardKings.Promotion.PromotionPopupData
			    {
				    PromoPopupID = "mock_promotion",
				    BackgroundUrl = mockPromotion.BackgroundUrl,
				    CenterCoordinates = mockPromotion.CenterCoordinates,
				    GemPriceForItemBundle = mockPromotion.GemPriceForItemBundle,
				    Buttons = mockPromotion.Buttons,
				    ItemBundle = mockPromotion.ItemBundle
			    }
		    };
		    // Sent with the popups so one request answers both; it is null when the offer is
		    // switched off.
		    response.NavigationButtonOffer = GetNavigationOffer();
		    return response;
	    }

	    // the navigation offer that the mock's configuration shows (none when off); a relative image url is a file of the static files server
	    private BoardKings.Navigation.NavigationOffer GetNavigationOffer()
	    {
		    // Null is returned when the switch is off or no offer is configured, so the response
		    // then carries no navigation button.
		    var offer = MockConfiguration.Instance.NavigationOffer;
		    if (!MockConfiguration.Instance.ShowNavigationOffer || offer == null)
		    {
			    return null;
		    }

		    // The image path goes through System.Uri resolution as in GetTermsOfUseSettings; the
		    // action, redirection url and mingle flag are copied unchanged.
		    var repositoryUrl = new Uri(ConfigurationSettings.Instance.Data.GetConfigurable<StaticFilesServerConfiguration>().RepositoryUrl);
		    return new BoardKings.Navigation.NavigationOffer
		    {
			    NavigationAction = offer.NavigationAction,
			    RedirectionURL = offer.RedirectionURL,
			    NavigationImageURL = new Uri(repositoryUrl, offer.NavigationImageURL).ToString(),
			    AvailableInMingle = offer.AvailableInMingle
		    };
	    }

	    private PromotionPopupData GenerateMockPromotionalPopupData()
	    {
		    // Fixed popup content with two buttons at set offsets; the bundle reuses id "4", which
		    // MockPurchaseItem grants as 2000 keys whatever this bundle lists.
		    var popupData = new PromotionPopupData()
		    {
				BackgroundUrl = "https://cdn-qa.example/PromotionalPopups/Demo/art.png",
				GiftType = PromotionalPopupGiftType.Cash,
				GiftAmount = 10,
				BackgroundType = PromotionalBackgroundType.Gray,
				CenterCoordinates = new Coordinates()
				{
					XOffset = 0f,
					YOffset = 0f
				},
			    GemPriceForItemBundle = 99,
			    Buttons = new PromotionButton[]
			    {
				    new PromotionButton()
				    {
					    ButtonImageURL = "https://cdn-qa.example/PromotionalPopups/Demo4/btn.png",
					    PopupAction = PromotionalPopupActionType.InAppPurchase,
					    ButtonCoordinates = new Coordinates() {XOffset = 200f, YOffset = -400f}
				    },

				    new PromotionButton()
				    {
					    ButtonImageURL = "https://cdn-qa.example/PromotionalPopups/Demo/x.png",
					    PopupAction = PromotionalPopupActionType.ThrowsStore,
					    ButtonCoordinates = new Coordinates() {XOffset = 460f, YOffset = 330f}
				    }
			    },
			    ItemBundle = ItemsBundleBuilder.CreateItemsBundle("4")
				    .AddKeys(33)
				    .SetPrice(87).Build()
		    };


		    return popupData;
	    }

        /// <summary>
        /// Built anew on each call; MockPurchaseItem looks up a price here by package id and
        /// MockStartIAPTransaction searches it for the bundle a transaction buys.
        /// </summary>
        private PremiumShopData GenerateMockShop()
        {
            // Bundles "1" to "6" are bought with premium through their Price, while the package_*
            // bundles carry a formatted price and vendor ids for in-app purchases.
            return new PremiumShopData()
            {
                ShopItems = new[]
                {
                    ItemsBundleBuilder.CreateItemsBundle("1")
                        .AddEnergy(10)
                        .SetPrice(50)
                        .Build(),

					ItemsBundleBuilder.CreateItemsBundle("2")
                        .AddEnergy(30)
						.SetPrice(125).Build(),

					ItemsBundleBuilder.CreateItemsBundle("3")
						.AddEnergy(65).SetPrice(250).Build(),

					ItemsBundleBuilder.CreateItemsBundle("4")
						.AddKeys(2000).SetPrice(87).Build(),

					ItemsBundleBuilder.CreateItemsBundle("5")
						.AddKeys(8000).SetPrice(160).SetIsOnSale(true).SetBadgeType(ItemBundleBadgeType.Hot).Build(),

					ItemsBundleBuilder.CreateItemsBundle("6")
						.AddKeys(15000).SetPrice(220).Build(),

					ItemsBundleBuilder.CreateItemsBundle("package_1")
						.AddPremium(100).SetFormattedPrice("$0.90").SetVendorPackageId("vendor_package_1").SetVendorPackagePreSaleId("vendor_package_sale").SetIsOnSale(true).SetBadgeType(ItemBundleBadgeType.BestSeller)
						.Build(),

					ItemsBundleBuilder.CreateItemsBundle("package_2")
						.AddPremium(500).SetFormattedPrice("$2.90").SetVendorPackageId("vendor_package_2")
						.Build(),

					ItemsBundleBuilder.CreateItemsBundle("package_3")
						.AddPremium(5000).SetFormattedPrice("$29.90").SetVendorPackageId("vendor_package_3").SetVendorPackagePreSaleId("vendor_package_sale").SetIsOnSale(true).SetBadgeType(ItemBundleBadgeType.Hot).SetDiscountBadgeState(true).SetDiscountPercentage(40)
						.Build(),

					ItemsBundleBuilder.CreateItemsBundle("package_4")
						.AddPremium(100).SetFormattedPrice("$1.90").SetVendorPackageId("vendor_package_4").SetVendorPackagePreSaleId("vendor_package_sale").SetIsOnSale(true).SetBadgeType(ItemBundleBadgeType.BestSeller)
                        .Build(),

					ItemsBundleBuilder.CreateItemsBundle("package_5")
						.AddPremium(500).SetFormattedPrice("$3.90").SetVendorPackageId("vendor_package_5").SetVendorPackagePreSaleId("vendor_package_sale").SetIsOnSale(true).SetSaleAmountBonus(50).SetBadgeType(ItemBundleBadgeType.BestValue)
                        .Build(),

					ItemsBundleBuilder.CreateItemsBundle("package_6")
						.AddPremium(5000).SetFormattedPrice("$59.90").SetVendorPackageId("vendor_package_6")
                        .Build(),
                }
            };
        }

        /// <summary>
        /// Joined after the shop's items when a transaction looks up its bundle, so First matches a
        /// shop item with the same id before this one.
        /// </summary>
        private ItemsBundle[] MockPossiblePurchase()
        {
            var items = new[]
            {
                ItemsBundleBuilder.CreateItemsBundle("package_4")
                    .AddPremium(10000).SetFormattedPrice("$39.90").SetVendorPackageId("vendor_package_4")
                    .Build()
            };

            return items;
        }

        private void ApplyLoginOption(bool? endTutorial, int? avatarIndex, string name, PlayerData playerData)
        {
            // Nothing changes unless endTutorial is present and true; a null or false option
            // leaves the player's tutorial state as saved.
            if (!endTutorial.HasValue || !endTutorial.Value)
            {
                return;
            }

            // Ending the tutorial without an avatar still goes through, logged as an error, with
            // the default king index as avatar.
            if (!avatarIndex.HasValue)
            {
                JellyLogger.Log("Unable to finish tutorial with set avatar", LogLevelType.Error);
                avatarIndex = DEFULAT_KING_INDEX;
            }

            playerData.IsOnTutorial = false;
            playerData.Avatar = avatarIndex.Value;
            // the name chosen on the tutorial (a Facebook player chooses none)
            if (!string.IsNullOrEmpty(name)) playerData.Name = name;
        }

        /// <summary>
        /// The board owner comes from ChosenBoardOwner, with no board or tile distribution, so the
        /// visit uses a clone of the player's own board.
        /// </summary>
        public virtual ServerResponseGoToBoard MockGoToBoard(ServerRequestGoToBoard serverRequestGoToBoard)
        {
            return InternalGoToBoard(serverRequestGoToBoard, null, null, ChosenBoardOwner(serverRequestGoToBoard));
        }

        protected ServerResponseGoToBoard InternalGoToBoard(ServerRequestGoToBoard serverRequestGoToBoard, BoardData targetBoard = null, List<RemotePathTileData> targetBoardDistribution = null, MinglePlayer targetPlayer = null)
        {
            // The visited board is a clone, so attacks change the stored attack board and never
            // the player's own board directly.
            _playerData = MockServerPlayerData.GetPlayerData(GetDefaultPlayerSaveId());
            BoardData boardData = _playerData.BoardData.Clone();

            if (targetBoard != null)
            {
                boardData = targetBoard.Clone();
            }


            PlayerData playerData = _playerData.PlayerData;

            // The player starts on the first tile whose building is an Airport; if none is found,
            // CurrentTile stays as saved.
            for (int i = 0; i < boardData.Tiles.Count; i++)
            {
                PathTileData tile = boardData.Tiles[i];
                var building = boardData.Buildings[tile.LinkedBuildingIndex];

                if (building.Type == BuildingType.Airport)
                {
                    // This changes the saved player's own position; ApplyGoBackResponse later
                    // moves it to the train station when the visit ends.
                    playerData.CurrentTile = (byte)i;
                    break;
                }
            }

            // Without a target the player visits as their own board's owner; the clone is stored
            // as AttackPlayerData, which attack throws and the piggy bank game change.
            MinglePlayer targetOwner = targetPlayer ?? playerData;

            targetOwner = targetOwner.CloneAsMinglePlayer();
            _playerData.AttackPlayerData = targetOwner;

            // This is useful when we want to start tutorial with fresh id
            if (!string.IsNullOrEmpty(serverRequestGoToBoard.FriendFBID))
            {
                // Set on the stored clone after it was assigned, so the saved attack player
                // carries the friend id as well.
                targetOwner.FacebookId = serverRequestGoToBoard.FriendFBID;
            }

            
            _playerData.AttackPlayerBoardData = boardData;
			// A given distribution is kept; otherwise tiles are spread with the current time's
			// ticks cast to int, so each visit gets a different layout.
			_playerData.CurrentMingleTileDistribution = targetBoardDistribution ?? MingleBoardUtils.DistributeMingleTiles(boardData, (int)DateTime.Now.Ticks, GetLoginSettingsData());

			_playerData.SavePlayerData();

            var response = this.CreateOkResponse<ServerResponseGoToBoard>();
            response.OtherPlayerBoard = boardData;
            response.RemoteBoardTileData = _playerData.CurrentMingleTileDistribution;
            response.CurrentTilePosition = playerData.CurrentTile;
            response.OwnerPlayerData = targetOwner;
            // Every visit reports 10 dice, whatever the player holds.
            response.CurrentDice = 10;

            return response;
        }

        /// <summary>
        /// Leaving jail costs the current fine, moves the player to the train station and records
        /// the same fine as JailFinesReceived, which a later Police landing or CollectJailFine pays
        /// back.
        /// </summary>
        public virtual ServeResponsePayJailFine MockPayJailFine(ServerRequestPayJailFine request)
        {
            _playerData = MockServerPlayerData.GetPlayerData(GetDefaultPlayerSaveId());
            _playerData.PlayerData.Resources -= _playerData.PlayerData.CurrentJailFine;
            _playerData.PlayerData.IsInJail = false;
            _playerData.PlayerData.CurrentTile = _playerData.TrainStationIndex;
            _playerData.PlayerData.JailFinesReceived = _playerData.PlayerData.CurrentJailFine;

			_playerData.SavePlayerData();

            return new ServeResponsePayJailFine()
            {
                PlayerBoardData = _playerData.BoardData.Clone(),
                NewPosition = _playerData.PlayerData.CurrentTile,
                CurrentResources = _playerData.PlayerData.Resources,
                QuestList = _playerData.CurrentQuests,
                Result = ServerResponseStatusType.OK
            };
        }

		public virtual ServerResponseLeaderboard MockGetLeaderboard(ServerRequestLeaderboard deserializeObject)
		{
			// Leaderboard is generated without loading the player; the requested type is echoed
			// back.
			return new ServerResponseLeaderboard()
			{
                Result = ServerResponseStatusType.OK,
				Leaderboard = MockLeaderboardGenerator.GetGlobalLeaderboard(),
				LeaderboardType = deserializeObject.LeaderboardType
			};
		}

		public virtual ServerResponseBuyGatcha MockBuyGatcha(ServerRequestBuyGatcha request)
		{
            _playerData = MockServerPlayerData.GetPlayerData(GetDefaultPlayerSaveId());

			// First throws InvalidOperationException when no saved box has the request's buy
			// token.
			var currentGatcha = _playerData.CurrentGatchas.First(gatcha => gatcha.BuyToken == request.BuyToken);

			// The free first box set by a Police-free landing on the machine: the price is zeroed
			// on the saved box itself and the flag cleared, so only one purchase is free.
			if (_playerData.JustLandedOnGatcha)
			{
				currentGatcha.Price = BKResource.Zero;
				_playerData.JustLandedOnGatcha = false;
			}

            _playerData.PlayerData.Resources -= currentGatcha.Price;

            // A box without a skin variation draws from variation 0.
            var avatarSkinVariation = currentGatcha.SkinVariation ?? 0;
			var responseData = this.CreateOkResponse<ServerResponseBuyGatcha>();

			// A utility box grants 5000 keys and places a new cop unconditionally, unlike the
			// throw path which checks the tile and the cop count first.
			if (currentGatcha.BoxType == GatchaBoxType.Utility)
			{
				currentGatcha.ItemType = PurchaseItemType.Keys;
				currentGatcha.Amount = 5000;
				_playerData.PlayerData.Resources += new BKResource() { Keys = currentGatcha.Amount };
				responseData.CurrentResources = _playerData.PlayerData.Resources;
				responseData.NewCopPosition = GetNewCopsIndex();
			}

			responseData.PurchasedBox = currentGatcha;


			byte avatarId = MockGatchaGenerator.GetRandomAvatarId(avatarSkinVariation);
		    AvatarData generatedAvatar = new AvatarData
		    {
		        AvatarId = avatarId,
		        AvatarType = (byte)UnityEngine.Random.Range(0, Enum.GetNames(typeof(AvatarType)).Length)
		    };

            // Every box bought, a utility box included, adds to the avatar collection: a new
            // avatar starts at one and a known one counts up.
            AvatarData currentAvatar = _playerData.PlayerMetaData.AvailableAvatars.FirstOrDefault(data => data.AvatarId == avatarId);
		    if (currentAvatar == null)
		    {
		        currentAvatar = new AvatarData()
		        {
		            AvatarId = avatarId,
		            TimesCollected = 1
		        };
                _playerData.PlayerMetaData.AvailableAvatars.Add(currentAvatar);
		    }
		    else
		    {
		        currentAvatar.TimesCollected++;
		    }


			_playerData.SavePlayerData();

			// Only non-utility boxes return the avatar in the response; a utility box instead
			// returns the resources and the cop position.
			if (currentGatcha.BoxType != GatchaBoxType.Utility)
			{
                responseData.Avatar = currentAvatar;
			}

		    return responseData;
		}

        public virtual ServerResponseAttackThrowDice MockAttackThrowDice(ServerRequestAttackThrowDice serverRequestAttackThrowDice)
        {
            return InternalAttackDiceThrow(serverRequestAttackThrowDice);
        }

        /// <summary>
        /// Walks the remote board stored by GoToBoard; the optional dice and quests let a caller
        /// fix the roll and the quests set when the player goes home.
        /// </summary>
        protected ServerResponseAttackThrowDice InternalAttackDiceThrow(ServerRequestAttackThrowDice serverRequestAttackThrowDice, List<byte> diceResults = null, List<BuildingUpgradeData> quests = null)
        {
            var loginSettings = GetLoginSettingsData();

            _playerData = MockServerPlayerData.GetPlayerData(GetDefaultPlayerSaveId());
            RecalculatePlayerEnergy(_playerData.PlayerData);

            var responseData = this.CreateOkResponse<ServerResponseAttackThrowDice>();

            if (serverRequestAttackThrowDice.DebugDiceResult != null)
            {
                diceResults = serverRequestAttackThrowDice.DebugDiceResult;
            }

            if (!MideRel.Extensions.CollectionExtensions.IsNullOrEmpty(diceResults))
            {
                responseData.DiceResults = diceResults;
            }
            else
            {
                // On a remote board one die is rolled, two while in jail, since escaping jail
                // needs a double.
                responseData.DiceResults.Add((byte)UnityEngine.Random.Range(1, 7));

				if (_playerData.PlayerData.IsInJail)
				{
					responseData.DiceResults.Add((byte)UnityEngine.Random.Range(1, 7));
				}
            }

            // The jail branch compares two dice, which the random path always provides in jail.
            if (_playerData.PlayerData.IsInJail)
            {
                _playerData.JailEscaspeTrowCount++;
                // The fine shrinks by a fixed share per attempt; for example with a ratio of 0.25
                // the second attempt leaves 1 - 0.25 × 2 = 0.5 of the starting fine.
                var funeReductionRatio = 1 - loginSettings.JailFineReductionRatioForEachRoll * _playerData.JailEscaspeTrowCount;

                // The player stays in jail with the reduced fine unless the dice are a double or
                // the fine has shrunk to nothing; with 0.25 the fourth attempt gives 0 and
                // releases them.
                if (funeReductionRatio > 0f && responseData.DiceResults[0] != responseData.DiceResults[1])
                {
                    responseData.NewPosition = _playerData.PlayerData.CurrentTile;
                    _playerData.PlayerData.CurrentJailFine = loginSettings.StartingJailFine * funeReductionRatio;
                    responseData.JailFine = _playerData.PlayerData.CurrentJailFine;
                } else {
                    // Release sends the player home to the train station with their own board and
                    // quests.
                    ApplyGoBackResponse(responseData, quests);
                    _playerData.PlayerData.IsInJail = false;
                }

                // Each jail roll costs one energy whether it frees the player or not.
                var reducedEnergy = new BKResource();
                reducedEnergy.Energy = -1;
                _playerData.PlayerData.Resources += reducedEnergy;
                responseData.GainedResources = reducedEnergy;
                responseData.LandedTileType = MingleTileType.EscapeJailTile;
            }
            else
            {
                // Outside jail the dice sum is walked on the remote board; with one die this is 1
                // to 6 tiles.
                int traversedTiles = 0;
                foreach (byte dice in responseData.DiceResults)
                {
                    traversedTiles += dice;
                }

				TraverseMingleBoard(responseData, _playerData.PlayerData, _playerData.AttackPlayerData, _playerData.AttackPlayerBoardData, traversedTiles, quests);


			}

			_playerData.SavePlayerData();

            return responseData;
        }

        private void ApplyGoBackResponse(ServerResponseAttackThrowDice responseData, List<BuildingUpgradeData> returnQuests = null)
        {
            // Home board, quests and train station position are restored and the attack board
            // dropped; the attack player data stays as stored.
            responseData.OwnedBoardState = _playerData.BoardData.Clone();

            // Without given quests new mock quests are generated for the return.
            if (returnQuests == null)
            {
                MockQuestGenerator.CreateMockQuestForMockPlayer(_playerData);
            }
            else
            {
                _playerData.CurrentQuests = returnQuests;
            }

            responseData.QuestList = _playerData.CurrentQuests;
            responseData.NewPosition = _playerData.TrainStationIndex;
            _playerData.PlayerData.CurrentTile = _playerData.TrainStationIndex;
            _playerData.AttackPlayerBoardData = null;
        }

        public virtual ServerResponsePurchaseItem MockPurchaseItem(ServerRequestPurchaseItem request)
        {
            var resources = new List<PurchasedItem>();
			// Ids not listed here grant nothing, but the price is still taken below.
			switch(request.ItemsBundleIdToPurchase)
			{
				case "7":
					resources.Add(new PurchasedItem()
					{
						Amount = 1000,
						ItemType = PurchaseItemType.Cash
					});
					break;

				case "8":
					resources.Add(new PurchasedItem()
					{
						Amount = 4000,
						ItemType = PurchaseItemType.Cash
					});
					break;

				case "9":
					resources.Add(new PurchasedItem()
					{
						Amount = 7500,
						ItemType = PurchaseItemType.Cash
					});
					break;

				case "4":
					resources.Add(new PurchasedItem()
					{
						Amount = 2000,
						ItemType = PurchaseItemType.Keys
					});
					break;

				case "5":
					resources.Add(new PurchasedItem()
					{
						Amount = 8000,
						ItemType = PurchaseItemType.Keys
					});
					break;

				case "6":
					resources.Add(new PurchasedItem()
					{
						Amount = 15000,
						ItemType = PurchaseItemType.Keys
					});
					break;

				case "1":
					resources.Add(new PurchasedItem()
					{
						Amount = 10,
						ItemType = PurchaseItemType.Energy
					});
					break;

				case "2":
					resources.Add(new PurchasedItem()
					{
						Amount = 30,
						ItemType = PurchaseItemType.Energy
					});
					break;

				case "3":
					resources.Add(new PurchasedItem()
					{
						Amount = 65,
						ItemType = PurchaseItemType.Energy
					});
					break;

			}

			_playerData = MockServerPlayerData.GetPlayerData(GetDefaultPlayerSaveId());

			// For example id "2" grants 30 energy and then deducts 125 premium, the price of shop
			// bundle "2".
			GrantPurchasedResources(_playerData.PlayerData, resources);
            // First throws InvalidOperationException when no shop bundle has the requested id, and
            // the save below then does not happen.
            _playerData.PlayerData.Resources.PremiumCurrency -= GenerateMockShop().ShopItems.First(item => item.JellyPackageID == request.ItemsBundleIdToPurchase).Price;

			_playerData.SavePlayerData();


            var response = new ServerResponsePurchaseItem()
			{
                ItemsBundleIdToPurchase = request.ItemsBundleIdToPurchase,
                ItemsPurchased = resources,
                Result = ServerResponseStatusType.OK,
                CurrentResources = _playerData.PlayerData.Resources,
			};

			return response;
		}

	    public virtual ServerResponsePiggyBankMiniGame MockPiggyBankMiniGame(ServerRequestPiggyBankMiniGame request)
	    {
            return InternalMockBankMiniGame(request);
	    }

	    /// <summary>
	    /// A caller can fix the gain; otherwise it comes from the steal percent in the request.
	    /// </summary>
	    protected ServerResponsePiggyBankMiniGame InternalMockBankMiniGame(
	        ServerRequestPiggyBankMiniGame request, BKResource? gainedResources = null
            )
	    {
            if (gainedResources == null)
            {
                // The percent times 80 is truncated: 0.5 gives 40 keys, 0.37 gives 29.6 and thus
                // 29.
                gainedResources = new BKResource()
                {
                    Keys = (int)(request.PlayerStealPercent * 80f)
                };
            }

			_playerData = MockServerPlayerData.GetPlayerData(GetDefaultPlayerSaveId());
            _playerData.PlayerData.Resources += gainedResources.Value;
            // Keys move from the stored attack player, so GoToBoard must have set AttackPlayerData
            // first.
            _playerData.AttackPlayerData.Resources -= gainedResources.Value;

			_playerData.SavePlayerData();


            var response = new ServerResponsePiggyBankMiniGame()
            {
                PiggyBankStealGainResources = gainedResources.Value,
                Result = ServerResponseStatusType.OK,
                CurrentResources = _playerData.PlayerData.Resources,
                BoardOwnerResources = _playerData.AttackPlayerData.Resources
            };

            return response;
        }

		public virtual ServerResponseChangeAppearance MockChangeAppearance(ServerRequestChangeAppearance request)
		{
			_playerData = MockServerPlayerData.GetPlayerData(GetDefaultPlayerSaveId());

		    // Each field is applied only when sent, so a request can change the skin, the avatar
		    // or the dice alone.
		    if (request.SkinId != null)
		    {
                _playerData.BoardData.Skin = request.SkinId.Value;
		    }

		    if (request.AvatarId != null)
		    {
                _playerData.PlayerData.Avatar = request.AvatarId.Value;
		    }

		    if (request.DiceId != null)
		    {
                _playerData.PlayerMetaData.CurrentDice = request.DiceId.Value;
		    }

			_playerData.SavePlayerData();

			var response = this.CreateOkResponse<ServerResponseChangeAppearance>();
            // The avatar in the response carries size 1 whatever was stored.
            response.CurrentAvatar = new AvatarData()
            {
                AvatarId = _playerData.PlayerData.Avatar,
                AvatarSize = 1
            };

            response.CurrentSkinId = _playerData.BoardData.Skin;
            response.CurrentDiceId = _playerData.PlayerMetaData.CurrentDice;
            return response;
        }

		public virtual ServerResponseSteal MockStealFromKing(ServerRequestSteal request)
		{
            return InternalStealFromKing(request);
        }

		/// <summary>
		/// Optional arguments let a caller fix the other victims, the gain, the outcome and the
		/// next king; MockStealFromKing passes none, so the outcome is a coin flip.
		/// </summary>
		protected ServerResponseSteal InternalStealFromKing(ServerRequestSteal request, MinglePlayer[] otherVictims = null, BKResource? stealGains = null, bool autoWin = false, MinglePlayer nextKing = null)
        {
            _playerData = MockServerPlayerData.GetPlayerData(GetDefaultPlayerSaveId());
            var loginSettings = GetLoginSettingsData();
            var responseData = this.CreateOkResponse<ServerResponseSteal>();
            responseData.SelectedSkinIndex = request.StealIndex;
            // Range(0, 2) yields 0 or 1, so without autoWin the steal wins half the time.
            var didWin = autoWin || UnityEngine.Random.Range(0, 2) == 0;
            byte kingIndex;

            // didWin only decides which slot holds the king; the gain below is computed from the
            // king in that slot either way.
            responseData.VictimsPlayers = GenerateStealVictims(didWin, request.StealIndex, _playerData.CarrotKingPlayer, otherVictims, out kingIndex);
            responseData.KingPlayerIndex = kingIndex;

            if (stealGains == null)
            {
                // The gain is the king's keys times KingStealPercent, truncated: 10,000 keys at
                // 0.1 give 1000.
                stealGains = new BKResource()
                {
                    Keys = (long)(responseData.VictimsPlayers[kingIndex].Resources.Keys * GetLoginSettingsData().KingStealPercent)
                };
            }

            responseData.GainedResources = stealGains.Value;

            _playerData.PlayerData.Resources += stealGains.Value;
            // A new king replaces the robbed one and the countdown restarts from the settings, so
            // the next steal needs that many throws again.
            var newKingPlayer = nextKing ?? MockRandomPlayerGenerator.GenerateMinglePlayer();


            _playerData.CarrotKingPlayer = newKingPlayer.CloneAsMinglePlayer();
            _playerData.RollsToUnlockSteal = loginSettings.RollsToUnlockCarrotKingMinigame;

            responseData.CarrotKingPlayer = _playerData.CarrotKingPlayer;
            responseData.RollsToUnlockKing = _playerData.RollsToUnlockSteal;

            _playerData.SavePlayerData();

            return responseData;
        }

	    public virtual ServerResponseCollectJailFine MockCollectJailFine(BaseServerRequest originRequest)
	    {
	        return InternalCollectJailFine(originRequest);
	    }

        /// <summary>
        /// The fines stored for the player are used unless a caller fixes the amount; the stored
        /// fines are zeroed in both cases.
        /// </summary>
        protected ServerResponseCollectJailFine InternalCollectJailFine(BaseServerRequest request, BKResource? jailFine = null)
	    {
            _playerData = MockServerPlayerData.GetPlayerData(GetDefaultPlayerSaveId());

			if (jailFine == null)
			{
				jailFine = _playerData.PlayerData.JailFinesReceived;
			}


            _playerData.PlayerData.Resources += jailFine.Value;
            _playerData.PlayerData.JailFinesReceived = BKResource.Zero;

            var response = this.CreateOkResponse<ServerResponseCollectJailFine>();
	        response.CurrentResources = _playerData.PlayerData.Resources.Clone();
            response.GainedJailFineResources = jailFine.Value;

            _playerData.SavePlayerData();

	        return response;
	    }

	    public virtual ServerResponseGatchaState MockGetGatchaState(ServerRequestGatchaState request)
	    {
            _playerData = MockServerPlayerData.GetPlayerData(GetDefaultPlayerSaveId());

        // Each request replaces the saved boxes with a newly generated set, so earlier buy tokens
        // stop matching.
        _playerData.CurrentGatchas = MockGatchaGenerator.GenerateGatchas(3,3,3);
        var responseData = this.CreateOkResponse<ServerResponseGatchaState>();
        responseData.VendingMachineBoxes = _playerData.CurrentGatchas.Cast<BaseGatchaData>().ToList();
        responseData.TicksToNextVendingMachineRefresh = 150000000;
        // Free first box is offered only while the player has just landed on the machine.
        responseData.IsFirstBoxPriceAllowed = _playerData.JustLandedOnGatcha;

        _playerData.SavePlayerData();

	        return responseData;
        }

    public ServerResponseUpdateSettings MockUpdateSettings(ServerRequestUpdateSettings request)
    {
        _playerData = MockServerPlayerData.GetPlayerData(GetDefaultPlayerSaveId());

        // Only the push setting is changed; the response carries nothing but the OK status.
        _playerData.PlayerMetaData.IsPushEnabled = request.IsPushEnabled;

        _playerData.SavePlayerData();

        var responseData = this.CreateOkResponse<ServerResponseUpdateSettings>();
        return responseData;
    }

	/// <summary>
	/// Every request loads its save through this id, so overriding it moves the whole server onto
	/// another save.
	/// </summary>
	protected virtual string GetDefaultPlayerSaveId()
	{
		return DEFAULT_PLAYER;
	}

        private MinglePlayer[] GenerateStealVictims(bool didWin, byte? stealIndex, MinglePlayer carrotKingPlayer, MinglePlayer[] preGeneratedVictims, out byte winnerIndex)
        {
            var victims = new MinglePlayer[STEAL_VICTIM_COUNT];
            // A won steal with an index puts the king in the chosen slot; otherwise the king sits
            // in slot 0.
            winnerIndex = didWin && stealIndex.HasValue ? stealIndex.Value : DEFULAT_KING_INDEX;
            victims[winnerIndex] = carrotKingPlayer;
            int preGeneratedVictimIndex = 0;
            for (int i = 0; i < victims.Length; i++)
            {
                if (i == winnerIndex)
                {
                    continue;
                }

                MinglePlayer victim = null;
                // Pre-generated victims fill the free slots in order; once they run out, random
                // players fill the rest.
                if (!MideRel.Extensions.CollectionExtensions.IsNullOrEmpty<MinglePlayer>(preGeneratedVictims) && preGeneratedVictimIndex < preGeneratedVictims.Length)
                {
                    victim = preGeneratedVictims[preGeneratedVictimIndex];
                    preGeneratedVictimIndex++;
                }
                else
                {
                    victim = MockRandomPlayerGenerator.GenerateMinglePlayer();
                }

                // Keeps the king the richest: a victim with more keys than the king is cut to the
                // king's keys minus 0 to 9, for example 800 against a king's 500 becomes 491 to
                // 500, never below zero.
                if (victim.Resources.Keys > carrotKingPlayer.Resources.Keys)
                {
                    BKResource resources = victim.Resources;
                    resources.Keys = (long)Mathf.Max(0f, carrotKingPlayer.Resources.Keys - UnityEngine.Random.Range(0, 10));
                    victim.Resources = resources;
                }

                victims[i] = victim;
            }

            return victims;
        }

		/// <summary>
		/// Each purchased item is granted in turn, so a list with several items adds them all
		/// before the price is taken.
		/// </summary>
		private void GrantPurchasedResources(PlayerData playerData, List<PurchasedItem> purchasedResources)
		{
			foreach(PurchasedItem resource in purchasedResources)
			{
				GrantPurchasedResourceToPlayer(playerData, resource);
			}
		}

		private void GrantPurchasedResourceToPlayer(PlayerData playerData, PurchasedItem purchasedResource)
		{
			switch(purchasedResource.ItemType)
			{
				case PurchaseItemType.Cash:
					playerData.Resources.Cash += purchasedResource.Amount;
					break;

				case PurchaseItemType.Keys:
					playerData.Resources.Keys += purchasedResource.Amount;
					break;

				case PurchaseItemType.Energy:
					playerData.Resources.Energy += purchasedResource.Amount;
					break;

				case PurchaseItemType.Premium:
					playerData.Resources.PremiumCurrency += purchasedResource.Amount;
					break;

				default:
					// An item type outside the four handled ones throws NotSupportedException
					// before the purchase is saved.
					throw new NotSupportedException();
			}
		}

        private void TraverseMingleBoard(
            ServerResponseAttackThrowDice response,
            PlayerData playerData,
            BasePlayer attackPlayerData,
            BoardData boardData,
            int traversedTiles,
            List<BuildingUpgradeData> returnQuests = null)
        {
            // Steps one tile at a time with wraparound: on 20 tiles from tile 18, a roll of 5
            // passes 19, 0, 1, 2 and stops on 3.
            var boardCount = boardData.Tiles.Count;
            var newOnBoardIndex = playerData.CurrentTile;
            for (var i = 0 ; i < traversedTiles ; i++)
            {
                newOnBoardIndex = (byte)((newOnBoardIndex + 1) % boardCount);
                PathTileData tile = boardData.Tiles[newOnBoardIndex];
                var building = boardData.Buildings[tile.LinkedBuildingIndex];

                // An Airport on the way ends the walk there and sends the player home through
                // ApplyGoBackResponse.
                if (building.Type == BuildingType.Airport)
                {
                    ApplyGoBackResponse(response, returnQuests);
                    break;
                }
            }

            playerData.CurrentTile = newOnBoardIndex;
            response.NewPosition = newOnBoardIndex;

            // The landing tile is judged after the new position is stored, so the cop case below
            // clears the cop on the tile just reached.
            ApplyMingleBoardResult(response, boardData, playerData, attackPlayerData);
        }

        private void ApplyMingleBoardResult(ServerResponseAttackThrowDice response, BoardData boardData, PlayerData playerData, BasePlayer attackPlayerData)
        {
            var loginSettings = GetLoginSettingsData();
            // The tile's type comes from the distribution saved by GoToBoard, indexed by the new
            // position.
            MingleTileType resultType = _playerData.CurrentMingleTileDistribution[response.NewPosition].Type;
            var tile = boardData.Tiles[response.NewPosition];
            // A cop on the tile overrides whatever the distribution assigned.
            if (tile.HasCop)
            {
                resultType = MingleTileType.Cop;
            }
            response.LandedTileType = resultType;
            // Tile types without a case here leave the response with no gain.
            switch (resultType)
            {
                case MingleTileType.Cash:
                    response.GainedResources = loginSettings.RemoteBoardCashResources;
                    playerData.Resources += loginSettings.RemoteBoardCashResources;
                    break;
                case MingleTileType.Key:
                    response.GainedResources = loginSettings.RemoteBoardKeyResources;
                    // Keys go through AddPlayerKeys so a positive gain also repairs a damaged
                    // piggy bank on the player's own board.
                    AddPlayerKeys(playerData, loginSettings.RemoteBoardKeyResources.Keys);
                    break;
                case MingleTileType.Occupy:
                    OccupyBuilding(response, boardData, playerData, attackPlayerData, loginSettings);
                    break;
                case MingleTileType.Damage:
                    DamageBuilding(response, boardData, loginSettings, attackPlayerData);
                    break;
                case MingleTileType.Destroy:
                    DestroyBuilding(response, boardData, loginSettings, attackPlayerData);
                    break;
                case MingleTileType.PiggyBank:
                    StealPiggyBank(response, boardData, playerData, loginSettings);
                    break;
                case MingleTileType.Cop:
                    // The cop is taken off the board and the player jailed with the full starting
                    // fine and a fresh escape count, which InternalAttackDiceThrow then reduces
                    // per roll.
                    boardData.Tiles[playerData.CurrentTile].HasCop = false;
                    playerData.IsInJail = true;

                    _playerData.JailEscaspeTrowCount = 0;
                    _playerData.PlayerData.CurrentJailFine = loginSettings.StartingJailFine;
                    response.JailFine = _playerData.PlayerData.CurrentJailFine;

                    _playerData.CopsOnBoardAmount--;
                    break;
            }
        }

        /// <summary>
        /// The building is marked as held by a clone of the attacker; the owner loses one base
        /// building score and the attacker gets the damage bonus.
        /// </summary>
        private static void OccupyBuilding(
            ServerResponseAttackThrowDice response,
            BoardData boardData,
            PlayerData playerData,
            BasePlayer attackPlayerData,
            LoginSettingsData loginSettings
            )
        {
            var building = boardData.Tiles[response.NewPosition].LinkedBuildingIndex;
            var buildingData = boardData.Buildings[building];
            buildingData.OccupiedBy = playerData.Clone();
            response.GainedResources = loginSettings.DamageBuildingBonus;
            playerData.Resources += response.GainedResources;
            response.BoardOwnerScoreDelta = -loginSettings.BaseBuildingScore;
            attackPlayerData.Score += response.BoardOwnerScoreDelta;
        }

        /// <summary>
        /// Only marks the building damaged; the keys of the piggy bank are won through
        /// MockPiggyBankMiniGame.
        /// </summary>
        private void StealPiggyBank(
            ServerResponseAttackThrowDice targetResponse,
            BoardData boardData,
            PlayerData playerData,
            ILoginSettingsData loginSettings
        )
        {
            var building = boardData.Tiles[targetResponse.NewPosition].LinkedBuildingIndex;
            var buildingData = boardData.Buildings[building];

            if (!buildingData.IsDamaged)
            {
                buildingData.IsDamaged = true;
            }
        }

        /// <summary>
        /// A first hit damages the building for one base score; a hit on a building already damaged
        /// destroys it.
        /// </summary>
        private void DamageBuilding(
            ServerResponseAttackThrowDice targetResponse,
            BoardData boardData,
            ILoginSettingsData loginSettings,
            BasePlayer attackPlayerData
            )
        {
            var building = boardData.Tiles[targetResponse.NewPosition].LinkedBuildingIndex;
            var buildingData = boardData.Buildings[building];

            if (!buildingData.IsDamaged)
            {
                buildingData.IsDamaged = true;
                targetResponse.GainedResources = loginSettings.DamageBuildingBonus;
                _playerData.PlayerData.Resources += targetResponse.GainedResources;
                targetResponse.BoardOwnerScoreDelta = -loginSettings.BaseBuildingScore;
                attackPlayerData.Score += targetResponse.BoardOwnerScoreDelta;
                targetResponse.BuildingDamage = BuildingDamageType.Damage;
            }
            else
            {
                DestroyBuilding(targetResponse, boardData, loginSettings, attackPlayerData);
            }
        }

        /// <summary>
        /// The owner loses the building's level times the base score, for example level 3 at 100
        /// gives -300; the level then drops to 0 and the building stays damaged.
        /// </summary>
        private void DestroyBuilding(
            ServerResponseAttackThrowDice response,
            BoardData boardData,
            ILoginSettingsData loginSettings,
            BasePlayer attackPlayerData
            )
        {
            var building = boardData.Tiles[response.NewPosition].LinkedBuildingIndex;
            var buildingData = boardData.Buildings[building];
            response.GainedResources = loginSettings.DestroyBuildingBonus;
            _playerData.PlayerData.Resources += response.GainedResources;
            response.BoardOwnerScoreDelta = -buildingData.Level * loginSettings.BaseBuildingScore;
            attackPlayerData.Score += response.BoardOwnerScoreDelta;
            response.BuildingDamage = BuildingDamageType.Destroy;
            buildingData.Level = 0;
            buildingData.IsDamaged = true;
        }

		/// <summary>
		/// Every response made here starts with OK status; callers only fill in their data.
		/// </summary>
		protected T CreateOkResponse<T>() where T : BaseServerResponse, new()
		{
			var response = new T();
			response.Result = ServerResponseStatusType.OK;
			return response;
		}

		/// <summary>
		/// Same as CreateOkResponse but with InvalidRequest status.
		/// </summary>
		protected T CreateInvalidResponse<T>() where T : BaseServerResponse, new()
		{
			var response = new T();
			response.Result = ServerResponseStatusType.InvalidRequest;
			return response;
		}

		private CardData GetRandomCard()
		{
			// Range(0, 2) yields 0 or 1, so move and resource cards come up equally often.
			var random = UnityEngine.Random.Range(0, 2);
			if (random < 1)
			{
				return GenerateRandomMoveCard();
			}
			else
			{
				return GenerateRandomResourceCard();
			}

		}

		/// <summary>
		/// Cycles through all CardType values in the order Enum.GetValues returns; a type in
		/// neither card list gives null, and the cursor still moves on.
		/// </summary>
		private CardData GetSequentialCard()
		{
		    var cardTypes = Enum.GetValues(typeof (CardType));
		    var cardType = (CardType) cardTypes.GetValue(_cardIndex);
		    _cardIndex = (_cardIndex + 1) % cardTypes.Length;

            if (IsMoveCard(cardType))
            {
                return GenerateRandomMoveCard(cardType);
            }
		    if (IsResourceCard(cardType))
		    {
		        return GenerateRandomResourceCard(cardType);
		    }

		    return null;
		}

	    private bool IsMoveCard(CardType cardType)
	    {
            return _moveCardTypes.Contains(cardType);
	    }

        private bool IsResourceCard(CardType cardType)
        {
            return _resourceCardTypes.Contains(cardType);
        }

	    /// <summary>
	    /// The card's own throw is made and applied here: the player is moved and gains added, but
	    /// nothing is saved, so the caller must save.
	    /// </summary>
	    private CardData GenerateRandomMoveCard(CardType? cardType = null)
        {
            _playerData = MockServerPlayerData.GetPlayerData(GetDefaultPlayerSaveId());
            RecalculatePlayerEnergy(_playerData.PlayerData);
            PlayerData playerData = _playerData.PlayerData;
            BoardData boardData = _playerData.BoardData;

            CardType randomType = cardType ?? _moveCardTypes[UnityEngine.Random.Range(0, _moveCardTypes.Length)];
            var updateResult = this.CreateOkResponse<ServerResponseDiceThrow>();
            updateResult.DiceResults.Add((byte)UnityEngine.Random.Range(1, 7));
            updateResult.DiceResults.Add((byte)UnityEngine.Random.Range(1, 7));

            // RainingDice throws five dice, for example 2, 3, 4, 1 and 6 walk 16 tiles, and never
            // counts as a double.
            if (randomType == CardType.RainingDice)
            {
                updateResult.DiceResults.Add((byte)UnityEngine.Random.Range(1, 7));
                updateResult.DiceResults.Add((byte)UnityEngine.Random.Range(1, 7));
                updateResult.DiceResults.Add((byte)UnityEngine.Random.Range(1, 7));
            }

            int traversedTiles = 0;
            foreach (byte dice in updateResult.DiceResults)
            {
                traversedTiles += dice;
            }

            var traverseConfig = new MockBoardTraversalConfig()
            {
                BoardData = boardData,
                CurrentOnBoardIndex = playerData.CurrentTile,
                TraversedTiles = traversedTiles,
                LoginSettings = GetLoginSettingsData(),
                IsDouble = IsDouble(updateResult.DiceResults)
            };

            BoardTraverseResult result = MockBoardTraverser.TraverseBoard(traverseConfig);
            updateResult.PassbyBonuses = result.StepsGain;
            updateResult.LandedTileBonus = result.LandGain;

            updateResult.NewPosition = result.CurrentOnBoardIndex;
            // Resources are taken before ApplyGameResourceToPlayerData, so the card's throw shows
            // the balance from before its own gains.
            updateResult.CurrentResources = playerData.Resources.Clone();
            updateResult.CarrotKingPlayer = _playerData.CarrotKingPlayer;
            ApplyGameResourceToPlayerData(playerData, result);

            var data = new CardData
            {
                Type = randomType,
                GainedResources = new BKResource(),
                NewCopPosition = 0,
                ThrowResult = updateResult
            };

            return data;
        }

        private CardData GenerateRandomResourceCard(CardType? cardType = null)
        {
            // Table of fixed gains per resource card; Cop gives nothing.
            Dictionary<CardType, BKResource> dict = new Dictionary<CardType, BKResource>()
			{
				{ CardType.Energy, new BKResource() { Energy = 1 } },
				{ CardType.Keys, new BKResource() {  Keys = 1000 }},
				{ CardType.Cash, new BKResource() {  Cash = 1000 } },
                { CardType.Premium, new BKResource() {  PremiumCurrency = 5 } },
                { CardType.Cop, BKResource.Zero },
			};

            CardType randomType = cardType ?? _resourceCardTypes[UnityEngine.Random.Range(0, _resourceCardTypes.Length)];
            var gainedResource = dict[randomType];
            _playerData = MockServerPlayerData.GetPlayerData(GetDefaultPlayerSaveId());
			PlayerData playerData = _playerData.PlayerData;
			// The gain is added to the loaded player but not saved here; callers such as
			// InternalDiceThrow and MockGetVideoRewards save afterwards.
			playerData.Resources += gainedResource;

            var data = new CardData 
            { 
                Type = randomType, 
                GainedResources = gainedResource, 
                NewCopPosition = 0,
                ThrowResult = this.CreateOkResponse<ServerResponseDiceThrow>()
			};
            return data;
        }

		private byte[] GetRandomSkins(ILoginSettingsData loginSettings)
		{
			// Three picks with replacement from the enabled skins, so the same skin can appear
			// more than once.
			byte[] skins = new byte[3];
			for (int i = 0; i < skins.Length; i++)
			{
				var index = UnityEngine.Random.Range(0, loginSettings.EnabledBoardSkins.Length);
				skins[i] = loginSettings.EnabledBoardSkins[index];
			}
			return skins;
		}

		private void ApplyGameResourceToPlayerData(PlayerData playerData, BoardTraverseResult traverseResult)
        {
            // Position comes from the traversal; each resource kind is added separately, and keys
            // go through AddPlayerKeys for the piggy bank repair.
            playerData.CurrentTile = traverseResult.CurrentOnBoardIndex;
            playerData.Resources.Cash += traverseResult.TraverseResources.Cash;
            AddPlayerKeys(playerData, traverseResult.TraverseResources.Keys);
            playerData.Resources.PremiumCurrency += traverseResult.TraverseResources.PremiumCurrency;
            playerData.Resources.Energy += traverseResult.TraverseResources.Energy;
        }

        private void AddPlayerKeys(PlayerData playerData, long addedKeys)
        {
            playerData.Resources.Keys += addedKeys;
            TryFixPiggyBank(addedKeys);
        }

        private void TryFixPiggyBank(long addKeys)
        {
            // Only a positive key gain repairs anything; zero or a loss leaves the buildings as
            // they are.
            if (addKeys <= 0)
            {
                return;
            }

            // Repairs at most one piggy bank, the first damaged one on the player's own board.
            foreach (var building in _playerData.BoardData.Buildings)
            {
                if (building.Type == BuildingType.PiggyBank && building.IsDamaged)
                {
                    building.IsDamaged = false;
                    break;
                }
            }
        }

        private byte? GetNewCopsIndexIfNeeded()
        {
			var building = _playerData.BoardData.Tiles[_playerData.PlayerData.CurrentTile].LinkedBuildingIndex;
			var buildingData = _playerData.BoardData.Buildings[building];
            
            // New cops appear only when the player stands on a Police building.
            if (buildingData.Type != BuildingType.Police)
            {
                return null;
            }

            // Up to four cops: with 3 on the board a fourth is placed, with 4 none.
            if (_playerData.CopsOnBoardAmount > 3)
            {
                return null;
            }

            return GetNewCopsIndex();
        }

        private byte? GetNewCopsIndex()
        {
            // Candidate tiles have no cop and are neither the train station nor the tile after it.
            var availableCopTiles = _playerData.BoardData.Tiles
                .Where(x => !x.HasCop &&
                _playerData.BoardData.Tiles.IndexOf(x) != _playerData.TrainStationIndex &&
                _playerData.BoardData.Tiles.IndexOf(x) != _playerData.TrainStationIndex + 1).ToList();

            var newCopTile = availableCopTiles.GetRandom();
            newCopTile.HasCop = true;
            // The count goes up here and down when a cop catches the player, which keeps the limit
            // checked above in step with the board.
            _playerData.CopsOnBoardAmount++;
			return (byte)_playerData.BoardData.Tiles.IndexOf(newCopTile);
        }

		private void TakeBackBuildingIfNeeded(ServerResponseDiceThrow responseData)
		{
			var building = _playerData.BoardData.Tiles[responseData.NewPosition].LinkedBuildingIndex;
			var buildingData = _playerData.BoardData.Buildings[building];

			// A free building is left as is; landing on an occupied one frees it and gives the
			// player back one base building score.
			if (buildingData.OccupiedBy == null)
			{
                return;
			}

			buildingData.OccupiedBy = null;
            responseData.BoardOwnerScoreDelta = GetLoginSettingsData().BaseBuildingScore;
			_playerData.PlayerData.Score += responseData.BoardOwnerScoreDelta;
		}

	    

		/// <summary>
		/// Virtual so a subclass can set the clock the energy refill and login timestamp use.
		/// </summary>
		protected virtual double GetCurrentServerTimestampInSeconds()
		{
			return TimestampUtil.GetCurrentTimestampInSeconds();
		}

	    protected virtual long GetCurrentServerTimestampInTicks()
	    {
	        return TimestampUtil.GetCurrentTimestampInTicks();
	    }

        /// <summary>
        /// Refill from elapsed time: whole refill ticks are counted since the last timestamp,
        /// capped at the room left to maximum energy.
        /// </summary>
        protected virtual void RecalculatePlayerEnergy(PlayerData targetPlayerData)
        {
			long receiveEnergyTimestamp = GetCurrentServerTimestampInTicks();
            ILoginSettingsData loginSettingsData = GetLoginSettingsData();

            // Above maximum nothing is added and the timestamp is left alone, so the clock keeps
            // running from the last refill.
            if (targetPlayerData.Resources.Energy > _playerData.MaxEnergy)
            {
                return;
            }

            var energyLeftForMax = _playerData.MaxEnergy - targetPlayerData.Resources.Energy;

			var secondsFromLastRefill = TimestampUtil.GetSecondsFromTicks(receiveEnergyTimestamp - targetPlayerData.LastReceivedEnergyTimestamp);

			// Only whole ticks count: with ticks of 300 s and 1 energy each, 1000 s since the last
			// refill give 3 energy and leave 200 s to the next one.
			var energyGainedAmount = (int)(secondsFromLastRefill / loginSettingsData.EnergyRefillTickDurationInSeconds) * loginSettingsData.EnergyRefillTickAmount;

            var gainedEnergy = Mathf.Min(energyLeftForMax, energyGainedAmount);
			var secondsToNextGain = loginSettingsData.EnergyRefillTickDurationInSeconds - (secondsFromLastRefill % loginSettingsData.EnergyRefillTickDurationInSeconds);

			JellyLogger.Log("Player gained " + energyGainedAmount + " since the last request, seconds since last gain were " + secondsFromLastRefill + " seconds to next gain are: " + secondsToNextGain);

			targetPlayerData.Resources.Energy += gainedEnergy;

			// Reaching the maximum resets the timestamp to now, so time spent full is not banked.
			if (targetPlayerData.Resources.Energy >= _playerData.MaxEnergy)
			{
				JellyLogger.Log("Player energy eq/gt max, not adding any energy");
				targetPlayerData.LastReceivedEnergyTimestamp = receiveEnergyTimestamp;
				return;
			}

			// Otherwise the timestamp moves forward only by the time paid out, so in the example
			// above the 100 s already elapsed still count toward the next tick.
			targetPlayerData.LastReceivedEnergyTimestamp += gainedEnergy * TimestampUtil.GetTicksFromSeconds(loginSettingsData.EnergyRefillTickDurationInSeconds);
        }

		public ServerResponseValidate MockIAPValidate(ServerRequestValidate request)
		{
            var playerData = MockServerPlayerData.GetPlayerData(GetDefaultPlayerSaveId());
            BKResource oldResource = playerData.PlayerData.Resources;

            // Reads the bundle stored by MockStartIAPTransaction under this id; an unknown id
            // makes the lookup fail.
            var bundle = playerData.IapTransactionIdsToBundles[request.TransactionId];

		    // The first item's amount is granted as premium currency whatever its item type.
		    BKResource deltaResources = new BKResource
		    {
		        PremiumCurrency = bundle.Items.First().Amount
		    };

			playerData.PlayerData.Resources = oldResource + deltaResources;
			playerData.SavePlayerData();

			var serverResponseValidate = CreateOkResponse<ServerResponseValidate>();
			serverResponseValidate.CurrentResources = playerData.PlayerData.Resources;
			serverResponseValidate.DeltaResources = deltaResources;

		    return serverResponseValidate;
		}

		public ServerResponseVideoReward MockGetVideoRewards(ServerRequestVideoReward request)
		{
            var playerData = MockServerPlayerData.GetPlayerData(GetDefaultPlayerSaveId());

            // Videos left counts down but never below zero.
            playerData.PlayerData.VideosLeft = Math.Max(0, playerData.PlayerData.VideosLeft - 1);

			var response = CreateOkResponse<ServerResponseVideoReward>();
			// The card's gain is added to the loaded player by GenerateRandomResourceCard before
			// the save below.
			response.Card = GenerateRandomResourceCard();
            playerData.SavePlayerData();
			response.VideosLeftCount = playerData.PlayerData.VideosLeft;

			return response;
		}

        public ServerResponseInviteAllFriends MockRequestInviteAll(ServerRequestInviteAllFriends request)
        {
			var playerData = MockServerPlayerData.GetPlayerData(GetDefaultPlayerSaveId());
            // Adds the invite-all reward from the settings each time it is called.
            playerData.PlayerData.Resources += GetLoginSettingsData().InviteAllRewardSettings.RewardForInviteAll;
            playerData.SavePlayerData();

            return new ServerResponseInviteAllFriends()
            {
                CurrentResources = playerData.PlayerData.Resources,
                Result = ServerResponseStatusType.OK
            };
        }

        public ServerResponseUnlockTheme MockRequestUnlockTheme(ServerRequestUnlockTheme request)
        {
            var playerData = MockServerPlayerData.GetPlayerData(GetDefaultPlayerSaveId());
			// The theme id is added to the saved skins as sent.
			playerData.PlayerMetaData.AvailableBoardSkins.Add(request.ThemeId);
            playerData.SavePlayerData();

            return new ServerResponseUnlockTheme()
            {
				MetaData = playerData.PlayerMetaData,
                Result = ServerResponseStatusType.OK
            };
        }

		public ServerResponseRefreshThemeSelection MockRequestRefreshThemes(ServerRequestRefreshThemeSelection request)
		{
			var playerData = MockServerPlayerData.GetPlayerData(GetDefaultPlayerSaveId());

			List<byte> themes = MockUtils.GetRandomThemes(playerData);

			// Refreshing costs 10 premium only when more than one theme came back; otherwise it is
			// free and not offered again.
			bool showRefreshForPrice = themes.Count > 1;
			BKResource refreshPrice = showRefreshForPrice ? new BKResource() { PremiumCurrency = 10 } : BKResource.Zero;
			playerData.PlayerData.Resources -= refreshPrice;

			playerData.SavePlayerData();

			return new ServerResponseRefreshThemeSelection()
			{
				ThemeSelectionList = themes,
				IsSelectionRefreshable = showRefreshForPrice,
				RefreshPrice = refreshPrice,
				CurrentResources = playerData.PlayerData.Resources
			};
		}

        public ServerResponseStartTransaction MockStartIAPTransaction(ServerRequestStartTransaction request)
        {
            // Each transaction gets a new GUID under which the bundle is stored until it is
            // validated or cancelled.
            var transactionId = Guid.NewGuid().ToString();

            var shop = GenerateMockShop();
            var possiblePurchasedshop = MockPossiblePurchase();
            var playerData = MockServerPlayerData.GetPlayerData(GetDefaultPlayerSaveId());
            // Searches the shop and then the possible purchases; First throws
            // InvalidOperationException when no bundle has the requested id.
            var item = shop.ShopItems.Concat(possiblePurchasedshop).First(bundle => bundle.JellyPackageID == request.InAppItemToPurchase);
            playerData.IapTransactionIdsToBundles[transactionId] = item;
            playerData.SavePlayerData();

            return new ServerResponseStartTransaction
            {
                TransactionId = transactionId
            };
        }

        public ServerResponseCancelTransaction MockCancelIAPTransaction(ServerRequestCancelTransaction request)
        {
            var playerData = MockServerPlayerData.GetPlayerData(GetDefaultPlayerSaveId());
            playerData.IapTransactionIdsToBundles.Remove(request.TransactionId);
            playerData.SavePlayerData();

            return new ServerResponseCancelTransaction();
        }

	    /// <summary>
	    /// Virtual so a subclass can supply other settings; many methods call it several times per
	    /// request.
	    /// </summary>
	    protected virtual LoginSettingsData GetLoginSettingsData()
	    {
		    return MockLoginSettings.GetDefaultLoginSettings();
	    }

        bool IsDouble(List<byte> diceResults)
        {
            // Only exactly two equal dice count as a double, so a single die or the five of
            // RainingDice never do.
            return diceResults.Count == 2 && diceResults[0] == diceResults[1];
        }
    }
}
