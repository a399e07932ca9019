/*
 * Supplies hard-coded game login settings. GetDefaultLoginSettings fills a new LoginSettingsData
 * from three sources: literal values, the private static resource and bonus fields, and the
 * vending-machine JSON constant, which it parses again on every call. It also adds a sale from
 * GenerateSale, so two calls never return the same sale id or timestamps. GetNoCashLoginSettings
 * calls the default builder, then overwrites the economy-related members with the Carrots field
 * set; every member it leaves alone stays equal to the default. GetProgressionPassByBonuses stands
 * apart: it is marked Obsolete and returns a standalone table that neither builder uses.
 */
using System;
using System.Collections.Generic;
using BoardKings.Board.Data;
using BoardKings.Building;
using BoardKings.Building.Communication;
using BoardKings.Economy;
using BoardKings.GUI.Invite;
using BoardKings.GUI.Shop.Communication.ServerObjects;
using BoardKings.LoginSettings;
using BoardKings.Police;
using BoardKings.Quests;
using BoardKings.Timing;
using BoardKings.Utils.Tokens;
using BoardKings.VideoReward;
using MideRel.Utils;
using VendingMachineSettings = BoardKings.LoginSettings.VendingMachineSettings;

namespace BoardKings.Game.ServerMock.Server
{
	/// <summary>
	/// The class has no instance state. Every field is static readonly and is set once when the
	/// type is first initialized. Each builder method returns a new top-level object per call.
	/// Cash-prefixed fields feed the default settings and Carrots-prefixed fields feed the no-cash
	/// settings. Changing a literal here changes what every caller of the matching builder
	/// receives.
	/// </summary>
	public static class MockLoginSettings
	{
		/// <summary>
		/// The JSON holds the vending-machine settings. GetDefaultLoginSettings deserializes it
		/// into VendingMachineSettings on every call. It sets MaxAvatarType 3 and
		/// AvatarSizesPerType 3. RefreshIntervalInSeconds is 82800, which is 23 hours.
		/// VendingMachineLandPrice is empty and MinScoreToUnlockVendingMachine is 85. It lists five
		/// themes (Basic, CandyLand, Pirates, Inferno, Futuristic). Each theme has five common,
		/// three rare and two legendary idol entries, plus one common die and one rare/legendary
		/// die. The constant is never checked when the project builds. An edit that breaks the JSON
		/// or its C# escaping only shows up when GetDefaultLoginSettings runs.
		/// </summary>
		const string VENDING_MACHINE_SETTINGS_DUMP = "{\"MaxAvatarType\":3,\"AvatarSizesPerType\":3,\"RefreshIntervalInSeconds\":82800,\"VendingMachineLandPrice\":{},\"Themes\":{\"ThemesData\":[{\"CommonIdolz\":[{\"Id\":2,\"IdolName\":\"Basic_Capsule_1\"},{\"Id\":8,\"IdolName\":\"Basic_Circle_1\"},{\"Id\":9,\"IdolName\":\"Basic_Pyramid_1\"},{\"Id\":3,\"IdolName\":\"Basic_Trapeze_1\"},{\"Id\":6,\"IdolName\":\"Basic_Rectangle_1\"}],\"RareIdolz\":[{\"IdolName\":\"Basic_Circle_2\"},{\"Id\":1,\"IdolName\":\"Basic_Pyramid_2\"},{\"Id\":4,\"IdolName\":\"Basic_Rectangle_2\"}],\"LegendaryIdolz\":[{\"Id\":5,\"IdolName\":\"Basic_Capsule_2\"},{\"Id\":7,\"IdolName\":\"Basic_Trapeze_2\"}],\"CommonDice\":{\"Id\":10,\"DiceName\":\"Basic_Common_Dice\"},\"RareLegendaryDice\":{\"Id\":11,\"DiceName\":\"Basic_RareLegendary_Dice\"},\"ThemeName\":\"Basic\"},{\"CommonIdolz\":[{\"Id\":26,\"IdolName\":\"Candy_Capsule_1\"},{\"Id\":32,\"IdolName\":\"Candy_Circle_1\"},{\"Id\":33,\"IdolName\":\"Candy_Pyramid_1\"},{\"Id\":30,\"IdolName\":\"Candy_Rectangle_1\"},{\"Id\":27,\"IdolName\":\"Candy_Trapeze_1\"}],\"RareIdolz\":[{\"Id\":25,\"IdolName\":\"Candy_Pyramid_2\"},{\"Id\":31,\"IdolName\":\"Candy_Trapeze_2\"},{\"Id\":24,\"IdolName\":\"Candy_Circle_2\"}],\"LegendaryIdolz\":[{\"Id\":29,\"IdolName\":\"Candy_Capsule_2\"},{\"Id\":28,\"IdolName\":\"Candy_Rectangle_2\"}],\"CommonDice\":{\"Id\":34,\"DiceName\":\"Candy_Common_Dice\"},\"RareLegendaryDice\":{\"Id\":35,\"DiceName\":\"Candy_Legendary_Dice\"},\"ThemeId\":2,\"ThemeName\":\"CandyLand\"},{\"CommonIdolz\":[{\"Id\":14,\"IdolName\":\"Pirates_Capsule_1\"},{\"Id\":20,\"IdolName\":\"Pirates_Circle_1\"},{\"Id\":21,\"IdolName\":\"Pirates_Pyramid_1\"},{\"Id\":18,\"IdolName\":\"Pirates_Rectangle_1\"},{\"Id\":15,\"IdolName\":\"Pirates_Trapeze_1\"}],\"RareIdolz\":[{\"Id\":16,\"IdolName\":\"Pirates_Rectangle_2\"},{\"Id\":19,\"IdolName\":\"Pirates_Trapeze_2\"},{\"Id\":17,\"IdolName\":\"Pirates_Capsule_2\"}],\"LegendaryIdolz\":[{\"Id\":12,\"IdolName\":\"Pirates_Circle_2\"},{\"Id\":13,\"IdolName\":\"Pirates_Pyramid_2\"}],\"CommonDice\":{\"Id\":22,\"DiceName\":\"Pirate_Common_Dice\"},\"RareLegendaryDice\":{\"Id\":23,\"DiceName\":\"Pirate_Legendary_Dice\"},\"ThemeId\":1,\"ThemeName\":\"Pirates\"},{\"CommonIdolz\":[{\"Id\":50,\"IdolName\":\"Inferno_Capsule_1\"},{\"Id\":48,\"IdolName\":\"Inferno_Circle_1\"},{\"Id\":49,\"IdolName\":\"Inferno_Pyramid_1\"},{\"Id\":54,\"IdolName\":\"Inferno_Rectangle_1\"},{\"Id\":55,\"IdolName\":\"Inferno_Trapeze_1\"}],\"RareIdolz\":[{\"Id\":57,\"IdolName\":\"Inferno_Pyramid_2\"},{\"Id\":51,\"IdolName\":\"Inferno_Trapeze_2\"},{\"Id\":52,\"IdolName\":\"Inferno_Rectangle_2\"}],\"LegendaryIdolz\":[{\"Id\":56,\"IdolName\":\"Inferno_Circle_2\"},{\"Id\":53,\"IdolName\":\"Inferno_Capsule_2\"}],\"CommonDice\":{\"Id\":58,\"DiceName\":\"Inferno_Common_Dice\"},\"RareLegendaryDice\":{\"Id\":59,\"DiceName\":\"Inferno_Legendary_Dice\"},\"ThemeId\":4,\"ThemeName\":\"Inferno\"},{\"CommonIdolz\":[{\"Id\":41,\"IdolName\":\"Futuristic_Capsule_1\"},{\"Id\":36,\"IdolName\":\"Futuristic_Circle_1\"},{\"Id\":37,\"IdolName\":\"Futuristic_Pyramid_1\"},{\"Id\":40,\"IdolName\":\"Futuristic_Rectangle_1\"},{\"Id\":43,\"IdolName\":\"Futuristic_Trapeze_1\"}],\"RareIdolz\":[{\"Id\":45,\"IdolName\":\"Futuristic_Pyramid_2\"},{\"Id\":39,\"IdolName\":\"Futuristic_Trapeze_2\"},{\"Id\":38,\"IdolName\":\"Futuristic_Capsule_2\"}],\"LegendaryIdolz\":[{\"Id\":44,\"IdolName\":\"Futuristic_Circle_2\"},{\"Id\":42,\"IdolName\":\"Futuristic_Rectangle_2\"}],\"CommonDice\":{\"Id\":46,\"DiceName\":\"Futuristic_Common_Dice\"},\"RareLegendaryDice\":{\"Id\":47,\"DiceName\":\"Futuristic_Legendary_Dice\"},\"ThemeId\":3,\"ThemeName\":\"Futuristic\"}]},\"MinScoreToUnlockVendingMachine\":85}";

		/// <summary>
		/// Thirty cash and nothing else. CashPassBonuses reads this one field for both its
		/// PiggyBank and RegularBuilding rewards, so editing it changes both pass rewards together.
		/// It must stay above CashPassBonuses because static field initializers run in textual
		/// order. If moved below, CashPassBonuses would read this field's default value instead of
		/// 30 cash.
		/// </summary>
		private static readonly BKResource CashPassbyResources = new BKResource
		{
			Cash = 30
		};

		/// <summary>
		/// These are the pass rewards GetDefaultLoginSettings puts in PassBonuses. Piggy bank and
		/// regular building both give 30 cash through CashPassbyResources. The base go tile gives 5
		/// premium currency, and UpgradedBuildingFormula is 0.04. GetNoCashLoginSettings replaces
		/// the whole object with CarrotsPassBonuses. There the same spots give 50 keys and 1
		/// premium currency, and the formula value is 0.5.
		/// </summary>
		private static readonly Bonuses CashPassBonuses = new Bonuses
		{
			PiggyBank = CashPassbyResources,
			BaseGoTile = new BKResource
			{
				PremiumCurrency = 5
			},
			RegularBuilding = CashPassbyResources,
			UpgradedBuildingFormula = 0.04f
		};

		/// <summary>
		/// These are the landing rewards used as LandBonuses by default. RegularBuilding is
		/// BKResource.Zero and UpgradedBuildingFormula is 0, so building tiles carry no listed
		/// reward here. The base go tile gives the same 5 premium currency as the pass case. The
		/// piggy bank gives 5 keys rather than cash, even though this is the cash setup. The
		/// Carrots counterpart keeps the same shape but gives 500 keys at the piggy bank and 1
		/// premium at the go tile.
		/// </summary>
		private static readonly Bonuses CashLandBonuses = new Bonuses
		{
			RegularBuilding = BKResource.Zero,
			BaseGoTile = new BKResource
			{
				PremiumCurrency = 5
			},
			UpgradedBuildingFormula = 0,
			PiggyBank = new BKResource
			{
				Keys = 5
			}
		};

		/// <summary>
		/// These are the DoubleBonuses for the default settings. Regular building, piggy bank and
		/// base go tile each get their own initializer with identical amounts: 2 cash, 1 energy, 1
		/// key and 1 premium currency. UpgradedBuildingFormula is 1.1. The three resources are
		/// written separately, so editing one spot does not change the other two.
		/// CarrotsDoubleBonuses swaps the weighting to 1 cash and 2 keys and keeps 1.1.
		/// </summary>
		private static readonly Bonuses CashDoubleBonuses = new Bonuses
		{
			RegularBuilding = new BKResource
			{
				Cash = 2,
				Energy = 1,
				Keys = 1,
				PremiumCurrency = 1
			},
			PiggyBank = new BKResource
			{
				Cash = 2,
				Energy = 1,
				Keys = 1,
				PremiumCurrency = 1
			},
			BaseGoTile = new BKResource
			{
				Cash = 2,
				Energy = 1,
				Keys = 1,
				PremiumCurrency = 1
			},
			UpgradedBuildingFormula = 1.1f
		};

		/// <summary>
		/// This is the remote-tile split for the default settings. It sets DestroyTileAmount 1,
		/// DamagePercent 0.18 and OccupyPercent 0.18 (0.36 together). CashPercent 0.7 and
		/// KeysPercent 0.3 add up to exactly 1.0. PremiumPercent is left unassigned, just as
		/// CashPercent is left unassigned in CarrotsRemoteTilesDistribution. That object keeps the
		/// damage, occupy and destroy values but uses PremiumPercent 0.2 and KeysPercent 0.8, which
		/// also add to 1.0.
		/// </summary>
		private static readonly RemoteTilesDistribution CashRemoteTilesDistribution = new RemoteTilesDistribution
		{
			DestroyTileAmount = 1,
			DamagePercent = 0.18f,
			OccupyPercent = 0.18f,
			CashPercent = 0.7f,
			KeysPercent = 0.3f
		};

		/// <summary>
		/// This is the default FacebookConnectBonuses: 1 cash, 500 premium currency and 50 energy.
		/// The Carrots version drops the cash, keeps 500 premium currency and lowers energy to 10.
		/// GetNoCashLoginSettings swaps it in as its first override.
		/// </summary>
		private static readonly BKResource CashFacebookConnectBonus = new BKResource
		{
			Cash = 1,
			PremiumCurrency = 500,
			Energy = 50
		};

		/// <summary>
		/// Fifty keys and nothing else. CarrotsPassBonuses uses this field for both PiggyBank and
		/// RegularBuilding, in the same way CashPassbyResources serves the cash setup. It has the
		/// same ordering rule: it must stay declared above CarrotsPassBonuses so it is initialized
		/// before that field reads it.
		/// </summary>
		private static readonly BKResource CarrotsPassbyResources = new BKResource
		{
			Keys = 50
		};

		/// <summary>
		/// These are the pass rewards GetNoCashLoginSettings puts in PassBonuses. Piggy bank and
		/// regular building both give 50 keys. The base go tile gives 1 premium currency instead of
		/// the default 5. UpgradedBuildingFormula is 0.5 against 0.04 in the cash setup, twelve and
		/// a half times larger.
		/// </summary>
		private static readonly Bonuses CarrotsPassBonuses = new Bonuses
		{
			PiggyBank = CarrotsPassbyResources,
			BaseGoTile = new BKResource
			{
				PremiumCurrency = 1
			},
			RegularBuilding = CarrotsPassbyResources,
			UpgradedBuildingFormula = 0.5f
		};

		/// <summary>
		/// These are the landing rewards for the no-cash setup. Regular building is zero and the
		/// formula is 0, as in the default. The base go tile gives 1 premium currency. The piggy
		/// bank gives 500 keys, which is 100 times the 5 keys in CashLandBonuses.
		/// </summary>
		private static readonly Bonuses CarrotsLandBonuses = new Bonuses
		{
			RegularBuilding = BKResource.Zero,
			BaseGoTile = new BKResource
			{
				PremiumCurrency = 1
			},
			UpgradedBuildingFormula = 0,
			PiggyBank = new BKResource
			{
				Keys = 500
			}
		};

		/// <summary>
		/// These are the double rewards for the no-cash setup. Each of the three spots gets its own
		/// resource of 1 cash, 1 energy, 2 keys and 1 premium currency, so keys rather than cash
		/// carry the double weight. The formula stays at 1.1, the same as CashDoubleBonuses.
		/// </summary>
		private static readonly Bonuses CarrotsDoubleBonuses = new Bonuses
		{
			RegularBuilding = new BKResource
			{
				Cash = 1,
				Energy = 1,
				Keys = 2,
				PremiumCurrency = 1
			},
			PiggyBank = new BKResource
			{
				Cash = 1,
				Energy = 1,
				Keys = 2,
				PremiumCurrency = 1
			},
			BaseGoTile = new BKResource
			{
				Cash = 1,
				Energy = 1,
				Keys = 2,
				PremiumCurrency = 1
			},
			UpgradedBuildingFormula = 1.1f
		};

		/// <summary>
		/// This is the remote-tile split for the no-cash setup. DestroyTileAmount 1, DamagePercent
		/// 0.18 and OccupyPercent 0.18 match the default. The reward part uses PremiumPercent 0.2
		/// and KeysPercent 0.8, which add to 1.0. CashPercent is not set, so this split names no
		/// cash share, unlike the 0.7 cash share in CashRemoteTilesDistribution.
		/// </summary>
		private static readonly RemoteTilesDistribution CarrotsRemoteTilesDistribution = new RemoteTilesDistribution
		{
			DestroyTileAmount = 1,
			DamagePercent = 0.18f,
			OccupyPercent = 0.18f,
			PremiumPercent = 0.2f,
			KeysPercent = 0.8f
		};

		/// <summary>
		/// This Facebook-connect reward has 500 premium currency and 10 energy, with no cash.
		/// GetNoCashLoginSettings assigns it over the default's 1 cash, 500 premium and 50 energy.
		/// The premium amount is unchanged and energy drops by 40.
		/// </summary>
		private static readonly BKResource CarrotsFacebookConnectBonus = new BKResource
		{
			PremiumCurrency = 500,
			Energy = 10
		};

		/// <summary>
		/// The method builds one new LoginSettingsData with a single object initializer. Two of its
		/// values are made fresh on each call: the vending-machine settings come from parsing
		/// VENDING_MACHINE_SETTINGS_DUMP, and the sale comes from GenerateSale. So two calls differ
		/// at least in sale id and timestamps. Nothing here catches exceptions, so anything thrown
		/// by the parse or by GenerateSale reaches the caller. RemoteBoardPremiumResources,
		/// TownHallUpgradeBonus and PiggyBankUpgradeBonus are not assigned. They keep whatever
		/// LoginSettingsData starts with and are only set in GetNoCashLoginSettings.
		/// </summary>
		public static LoginSettingsData GetDefaultLoginSettings()
		{
			// Worked numbers for the values below. Energy refills 5 every 30 seconds: 10 per
			// minute, or 600 per hour. Videos refill 1 every 30 seconds up to 5, so going from
			// none to full takes 150 seconds. The police offer lasts 300 seconds, which is 5
			// minutes. Destroying a building pays 400 cash, twice the 200 for damage. The four
			// CopLimitByPoliceLevel values rise by one from 4 to 7. TutorialAvailableIdolz {2, 3,
			// 6, 8, 9} are exactly the Ids of the Basic theme's CommonIdolz in the JSON constant.
			return new LoginSettingsData
			{
				EnergyRefillTickAmount = 5,
				EnergyRefillTickDurationInSeconds = 30,
				BoardExpansions = TempServerMockBoardData.BoardExpansions,
				CopLimitByPoliceLevel = new byte[]
				{
					4, 5, 6, 7
				},
				PassBonuses = CashPassBonuses,
				LandBonuses = CashLandBonuses,
				DoubleBonuses = CashDoubleBonuses,
				VendingMachineSettings = JsonUtil.Deserialize<VendingMachineSettings>(VENDING_MACHINE_SETTINGS_DUMP),
				BaseBuildingScore = 5,
				DamageBuildingBonus = new BKResource
				{
					Cash = 200
				},
				DestroyBuildingBonus = new BKResource
				{
					Cash = 400
				},
				RemoteBoardCashResources = new BKResource
				{
					Cash = 150
				},
				RemoteBoardKeyResources = new BKResource
				{
					Keys = 10
				},
				KingStealPercent = 0.7f,
				RemoteBoardKeyStealPercent = 0.5f,
				StartingJailFine = new BKResource
				{
					Keys = 15
				},
				EnabledBoardSkins = new byte[]
				{
					0, 1, 2, 3, 4
				},
				RemoteTilesDistribution = CashRemoteTilesDistribution,
				RollsToUnlockCarrotKingMinigame = 10,
				JailFineReceivePercent = 0.7f,
				JailFineReductionRatioForEachRoll = 0.1f,
				FacebookConnectBonuses = CashFacebookConnectBonus,
				PremiumExchangeRatio = 50,
				UpgradeWithGemsSettings = new UpgradeWithGemsSettings
				{
					DependencyType = BuildingType.TownHall,
					DependencyLevel = 1,
					PricePrecentageToAllowUpgrades = 0
				},
				InviteAllRewardSettings = new InviteAllRewardSettings
				{
					TimeBetweenRewardsAfterInviteAllInDays = 0,
					RewardForInviteAll = new BKResource
					{
						Energy = 20
					}
				},
				VideoRewardsSettings = new VideoRewardsSettings
				{
					MaxVideoAmount = 5,
					VideoRefillDurationInSeconds = 30,
					VideoRefillAmount = 1
				},
				SaleSettings = GenerateSale(),
				TrainStationUpgradeBonus = new BKResource
				{
					Energy = 5
				},
				TutorialAvailableIdolz = new int[]
				{
					2, 3, 6, 8, 9
				},
				PoliceRefreshOfferSettings = new PoliceRefreshOfferSettings
				{
					TimeFromSessionStartSeconds = 0,
					TimeToPoliceOfferDisappearSeconds = 300
				}
			};
		}

		/// <summary>
		/// For CarrotsKing
		/// </summary>
		public static LoginSettingsData GetNoCashLoginSettings()
		{
			// Every no-cash value starts as a complete default object; the lines below then
			// overwrite selected members. Anything not reassigned keeps its default value.
			// Examples are RemoteBoardCashResources at 150 cash, KingStealPercent 0.7, the
			// jail-fine percentages, the vending-machine settings and a freshly generated sale.
			// The default must be built first because all later steps are property writes on this
			// object.
			var loginSettings = GetDefaultLoginSettings();
			// This replaces the 1 cash, 500 premium, 50 energy connect reward with 500 premium and
			// 10 energy.
			loginSettings.FacebookConnectBonuses = CarrotsFacebookConnectBonus;
			// Pass rewards move from 30 cash at the piggy bank and regular building to 50 keys.
			// The formula value changes from 0.04 to 0.5.
			loginSettings.PassBonuses = CarrotsPassBonuses;
			// Landing rewards keep a zero regular building. The piggy bank now pays 500 keys
			// instead of 5, and the go tile pays 1 premium instead of 5.
			loginSettings.LandBonuses = CarrotsLandBonuses;
			// Double rewards switch from 2 cash and 1 key per spot to 1 cash and 2 keys per spot.
			// Energy and premium stay at 1.
			loginSettings.DoubleBonuses = CarrotsDoubleBonuses;
			// The remote-tile split drops the 0.7 cash and 0.3 keys shares for 0.2 premium and 0.8
			// keys. Damage, occupy and destroy values are unchanged.
			loginSettings.RemoteTilesDistribution = CarrotsRemoteTilesDistribution;
			// The starting jail fine goes from 15 keys to 500 keys. That is about 33 times larger,
			// and it is still paid in keys.
			loginSettings.StartingJailFine = new BKResource
			{
				Keys = 500
			};
			// Damage now pays 500 keys instead of 200 cash. The cash setup's 2-to-1 gap between
			// destroy and damage rewards is not kept here.
			loginSettings.DamageBuildingBonus = new BKResource
			{
				Keys = 500
			};
			// Destroying now pays 500 keys, the same as damaging, replacing the default 400 cash.
			loginSettings.DestroyBuildingBonus = new BKResource
			{
				Keys = 500
			};
			// The default builder never assigns RemoteBoardPremiumResources. This line gives the
			// no-cash setup a remote-board premium reward of 1 premium currency.
			loginSettings.RemoteBoardPremiumResources = new BKResource
			{
				PremiumCurrency = 1
			};
			// Remote-board keys rise from 10 to 150. The numeric amount now equals the untouched
			// RemoteBoardCashResources value of 150 cash.
			loginSettings.RemoteBoardKeyResources = new BKResource
			{
				Keys = 150
			};
			loginSettings.StartingJailFine = new BKResource
			{
				Keys = 500
			};
			// TownHallUpgradeBonus is set only in this method. The town hall upgrade gives 1
			// premium currency.
			loginSettings.TownHallUpgradeBonus = new BKResource
			{
				PremiumCurrency = 1
			};
			// PiggyBankUpgradeBonus is set only in this method. The piggy bank upgrade gives 500
			// keys, the same amount as the no-cash piggy bank landing reward.
			loginSettings.PiggyBankUpgradeBonus = new BKResource
			{
				Keys = 500
			};

			// The object returned is the one GetDefaultLoginSettings just created, so each call
			// returns its own top-level object. The property replacements above do not reassign
			// the static fields they read from.
			return loginSettings;
		}

		/// <summary>
		/// The method returns an enabled sale with its timer shown. The sale runs from the current
		/// UTC time to two days later. Both moments are converted through
		/// TimestampUtil.GetUnixTimestampInTicksFromUtcDateTime. TokenUtils.GenerateRandomToken
		/// supplies SaleID, so every call gives a new id. This runs on every
		/// GetDefaultLoginSettings call.
		/// </summary>
		public static SaleSettings GenerateSale()
		{
			// Object initializer assignments run in the order written. SaleEndTime therefore reads
			// DateTime.UtcNow before SaleStartTime does. The stored window is two days minus
			// whatever time passes between the two reads, never more than two days. For example,
			// if the second read comes 1 millisecond after the first, the window is two days less
			// 1 millisecond.
			return new SaleSettings
			{
				SaleEnabled = true,
				SaleEndTime = TimestampUtil.GetUnixTimestampInTicksFromUtcDateTime(DateTime.UtcNow + TimeSpan.FromDays(2)),
				SaleID = TokenUtils.GenerateRandomToken(),
				ShowSaleTimer = true,
				SaleStartTime = TimestampUtil.GetUnixTimestampInTicksFromUtcDateTime(DateTime.UtcNow)
			};
		}

		/// <summary>
		/// It is marked Obsolete, and nothing in this class calls it. Each call allocates a new
		/// dictionary of 560 entries. Keys take the form L plus a number from 0 to 19, then P plus
		/// a position number. Levels 0 to 3 have 20 positions, 4 to 7 have 24, 8 to 11 have 28, 12
		/// to 15 have 32, and 16 to 19 have 36. Every value is a key-only BKResource.
		/// </summary>
		[Obsolete]
		public static Dictionary<string, BKResource> GetProgressionPassByBonuses()
		{
			// Within each L group the key amounts climb by a near-constant step of about one tenth
			// of that group's first value. L10 goes 100, 110, 120 and on to 370 at position 28. L1
			// goes 55, 60, 66, 71, 77, with steps of 5 and 6. First entries grow from 50 at L0 to
			// 145 at L19. The collection initializer calls Add, so a repeated key would throw
			// ArgumentException when the method runs. The default string comparer is
			// case-sensitive: "l0p1" or "L20P1" fails the indexer with KeyNotFoundException, and
			// TryGetValue returns false.
			return new Dictionary<string, BKResource>
			{
				{
					"L0P1", new BKResource
					{
						Keys = 50
					}
				},

				{
					"L0P2", new BKResource
					{
						Keys = 55
					}
				},

				{
					"L0P3", new BKResource
					{
						Keys = 60
					}
				},

				{
					"L0P4", new BKResource
					{
						Keys = 65
					}
				},

				{
					"L0P5", new BKResource
					{
						Keys = 70
					}
				},

				{
					"L0P6", new BKResource
					{
						Keys = 75
					}
				},

				{
					"L0P7", new BKResource
					{
						Keys = 80
					}
				},

				{
					"L0P8", new BKResource
					{
						Keys = 85
					}
				},

				{
					"L0P9", new BKResource
					{
						Keys = 90
					}
				},

				{
					"L0P10", new BKResource
					{
						Keys = 95
					}
				},

				{
					"L0P11", new BKResource
					{
						Keys = 100
					}
				},

				{
					"L0P12", new BKResource
					{
						Keys = 105
					}
				},

				{
					"L0P13", new BKResource
					{
						Keys = 110
					}
				},

				{
					"L0P14", new BKResource
					{
						Keys = 115
					}
				},

				{
					"L0P15", new BKResource
					{
						Keys = 120
					}
				},

				{
					"L0P16", new BKResource
					{
						Keys = 125
					}
				},

				{
					"L0P17", new BKResource
					{
						Keys = 130
					}
				},

				{
					"L0P18", new BKResource
					{
						Keys = 135
					}
				},

				{
					"L0P19", new BKResource
					{
						Keys = 140
					}
				},

				{
					"L0P20", new BKResource
					{
						Keys = 145
					}
				},

				{
					"L1P1", new BKResource
					{
						Keys = 55
					}
				},

				{
					"L1P2", new BKResource
					{
						Keys = 60
					}
				},

				{
					"L1P3", new BKResource
					{
						Keys = 66
					}
				},

				{
					"L1P4", new BKResource
					{
						Keys = 71
					}
				},

				{
					"L1P5", new BKResource
					{
						Keys = 77
					}
				},

				{
					"L1P6", new BKResource
					{
						Keys = 82
					}
				},

				{
					"L1P7", new BKResource
					{
						Keys = 88
					}
				},

				{
					"L1P8", new BKResource
					{
						Keys = 93
					}
				},

				{
					"L1P9", new BKResource
					{
						Keys = 99
					}
				},

				{
					"L1P10", new BKResource
					{
						Keys = 104
					}
				},

				{
					"L1P11", new BKResource
					{
						Keys = 110
					}
				},

				{
					"L1P12", new BKResource
					{
						Keys = 115
					}
				},

				{
					"L1P13", new BKResource
					{
						Keys = 121
					}
				},

				{
					"L1P14", new BKResource
					{
						Keys = 126
					}
				},

				{
					"L1P15", new BKResource
					{
						Keys = 132
					}
				},

				{
					"L1P16", new BKResource
					{
						Keys = 137
					}
				},

				{
					"L1P17", new BKResource
					{
						Keys = 143
					}
				},

				{
					"L1P18", new BKResource
					{
						Keys = 148
					}
				},

				{
					"L1P19", new BKResource
					{
						Keys = 154
					}
				},

				{
					"L1P20", new BKResource
					{
						Keys = 159
					}
				},

				{
					"L2P1", new BKResource
					{
						Keys = 60
					}
				},

				{
					"L2P2", new BKResource
					{
						Keys = 66
					}
				},

				{
					"L2P3", new BKResource
					{
						Keys = 72
					}
				},

				{
					"L2P4", new BKResource
					{
						Keys = 78
					}
				},

				{
					"L2P5", new BKResource
					{
						Keys = 84
					}
				},

				{
					"L2P6", new BKResource
					{
						Keys = 90
					}
				},

				{
					"L2P7", new BKResource
					{
						Keys = 96
					}
				},

				{
					"L2P8", new BKResource
					{
						Keys = 102
					}
				},

				{
					"L2P9", new BKResource
					{
						Keys = 108
					}
				},

				{
					"L2P10", new BKResource
					{
						Keys = 114
					}
				},

				{
					"L2P11", new BKResource
					{
						Keys = 120
					}
				},

				{
					"L2P12", new BKResource
					{
						Keys = 126
					}
				},

				{
					"L2P13", new BKResource
					{
						Keys = 132
					}
				},

				{
					"L2P14", new BKResource
					{
						Keys = 138
					}
				},

				{
					"L2P15", new BKResource
					{
						Keys = 144
					}
				},

				{
					"L2P16", new BKResource
					{
						Keys = 150
					}
				},

				{
					"L2P17", new BKResource
					{
						Keys = 156
					}
				},

				{
					"L2P18", new BKResource
					{
						Keys = 162
					}
				},

				{
					"L2P19", new BKResource
					{
						Keys = 168
					}
				},

				{
					"L2P20", new BKResource
					{
						Keys = 174
					}
				},

				{
					"L3P1", new BKResource
					{
						Keys = 65
					}
				},

				{
					"L3P2", new BKResource
					{
						Keys = 71
					}
				},

				{
					"L3P3", new BKResource
					{
						Keys = 78
					}
				},

				{
					"L3P4", new BKResource
					{
						Keys = 84
					}
				},

				{
					"L3P5", new BKResource
					{
						Keys = 91
					}
				},

				{
					"L3P6", new BKResource
					{
						Keys = 97
					}
				},

				{
					"L3P7", new BKResource
					{
						Keys = 104
					}
				},

				{
					"L3P8", new BKResource
					{
						Keys = 110
					}
				},

				{
					"L3P9", new BKResource
					{
						Keys = 116
					}
				},

				{
					"L3P10", new BKResource
					{
						Keys = 123
					}
				},

				{
					"L3P11", new BKResource
					{
						Keys = 130
					}
				},

				{
					"L3P12", new BKResource
					{
						Keys = 136
					}
				},

				{
					"L3P13", new BKResource
					{
						Keys = 143
					}
				},

				{
					"L3P14", new BKResource
					{
						Keys = 149
					}
				},

				{
					"L3P15", new BKResource
					{
						Keys = 156
					}
				},

				{
					"L3P16", new BKResource
					{
						Keys = 162
					}
				},

				{
					"L3P17", new BKResource
					{
						Keys = 169
					}
				},

				{
					"L3P18", new BKResource
					{
						Keys = 175
					}
				},

				{
					"L3P19", new BKResource
					{
						Keys = 182
					}
				},

				{
					"L3P20", new BKResource
					{
						Keys = 188
					}
				},

				{
					"L4P1", new BKResource
					{
						Keys = 70
					}
				},

				{
					"L4P2", new BKResource
					{
						Keys = 77
					}
				},

				{
					"L4P3", new BKResource
					{
						Keys = 84
					}
				},

				{
					"L4P4", new BKResource
					{
						Keys = 91
					}
				},

				{
					"L4P5", new BKResource
					{
						Keys = 98
					}
				},

				{
					"L4P6", new BKResource
					{
						Keys = 105
					}
				},

				{
					"L4P7", new BKResource
					{
						Keys = 112
					}
				},

				{
					"L4P8", new BKResource
					{
						Keys = 119
					}
				},

				{
					"L4P9", new BKResource
					{
						Keys = 126
					}
				},

				{
					"L4P10", new BKResource
					{
						Keys = 133
					}
				},

				{
					"L4P11", new BKResource
					{
						Keys = 140
					}
				},

				{
					"L4P12", new BKResource
					{
						Keys = 147
					}
				},

				{
					"L4P13", new BKResource
					{
						Keys = 154
					}
				},

				{
					"L4P14", new BKResource
					{
						Keys = 161
					}
				},

				{
					"L4P15", new BKResource
					{
						Keys = 168
					}
				},

				{
					"L4P16", new BKResource
					{
						Keys = 175
					}
				},

				{
					"L4P17", new BKResource
					{
						Keys = 182
					}
				},

				{
					"L4P18", new BKResource
					{
						Keys = 189
					}
				},

				{
					"L4P19", new BKResource
					{
						Keys = 196
					}
				},

				{
					"L4P20", new BKResource
					{
						Keys = 203
					}
				},

				{
					"L4P21", new BKResource
					{
						Keys = 210
					}
				},

				{
					"L4P22", new BKResource
					{
						Keys = 217
					}
				},

				{
					"L4P23", new BKResource
					{
						Keys = 224
					}
				},

				{
					"L4P24", new BKResource
					{
						Keys = 231
					}
				},

				{
					"L5P1", new BKResource
					{
						Keys = 75
					}
				},

				{
					"L5P2", new BKResource
					{
						Keys = 82
					}
				},

				{
					"L5P3", new BKResource
					{
						Keys = 90
					}
				},

				{
					"L5P4", new BKResource
					{
						Keys = 97
					}
				},

				{
					"L5P5", new BKResource
					{
						Keys = 105
					}
				},

				{
					"L5P6", new BKResource
					{
						Keys = 112
					}
				},

				{
					"L5P7", new BKResource
					{
						Keys = 120
					}
				},

				{
					"L5P8", new BKResource
					{
						Keys = 127
					}
				},

				{
					"L5P9", new BKResource
					{
						Keys = 135
					}
				},

				{
					"L5P10", new BKResource
					{
						Keys = 142
					}
				},

				{
					"L5P11", new BKResource
					{
						Keys = 150
					}
				},

				{
					"L5P12", new BKResource
					{
						Keys = 157
					}
				},

				{
					"L5P13", new BKResource
					{
						Keys = 165
					}
				},

				{
					"L5P14", new BKResource
					{
						Keys = 172
					}
				},

				{
					"L5P15", new BKResource
					{
						Keys = 180
					}
				},

				{
					"L5P16", new BKResource
					{
						Keys = 187
					}
				},

				{
					"L5P17", new BKResource
					{
						Keys = 195
					}
				},

				{
					"L5P18", new BKResource
					{
						Keys = 202
					}
				},

				{
					"L5P19", new BKResource
					{
						Keys = 210
					}
				},

				{
					"L5P20", new BKResource
					{
						Keys = 217
					}
				},

				{
					"L5P21", new BKResource
					{
						Keys = 225
					}
				},

				{
					"L5P22", new BKResource
					{
						Keys = 232
					}
				},

				{
					"L5P23", new BKResource
					{
						Keys = 240
					}
				},

				{
					"L5P24", new BKResource
					{
						Keys = 247
					}
				},

				{
					"L6P1", new BKResource
					{
						Keys = 80
					}
				},

				{
					"L6P2", new BKResource
					{
						Keys = 88
					}
				},

				{
					"L6P3", new BKResource
					{
						Keys = 96
					}
				},

				{
					"L6P4", new BKResource
					{
						Keys = 104
					}
				},

				{
					"L6P5", new BKResource
					{
						Keys = 112
					}
				},

				{
					"L6P6", new BKResource
					{
						Keys = 120
					}
				},

				{
					"L6P7", new BKResource
					{
						Keys = 128
					}
				},

				{
					"L6P8", new BKResource
					{
						Keys = 136
					}
				},

				{
					"L6P9", new BKResource
					{
						Keys = 144
					}
				},

				{
					"L6P10", new BKResource
					{
						Keys = 152
					}
				},

				{
					"L6P11", new BKResource
					{
						Keys = 160
					}
				},

				{
					"L6P12", new BKResource
					{
						Keys = 168
					}
				},

				{
					"L6P13", new BKResource
					{
						Keys = 176
					}
				},

				{
					"L6P14", new BKResource
					{
						Keys = 184
					}
				},

				{
					"L6P15", new BKResource
					{
						Keys = 192
					}
				},

				{
					"L6P16", new BKResource
					{
						Keys = 200
					}
				},

				{
					"L6P17", new BKResource
					{
						Keys = 208
					}
				},

				{
					"L6P18", new BKResource
					{
						Keys = 216
					}
				},

				{
					"L6P19", new BKResource
					{
						Keys = 224
					}
				},

				{
					"L6P20", new BKResource
					{
						Keys = 232
					}
				},

				{
					"L6P21", new BKResource
					{
						Keys = 240
					}
				},

				{
					"L6P22", new BKResource
					{
						Keys = 248
					}
				},

				{
					"L6P23", new BKResource
					{
						Keys = 256
					}
				},

				{
					"L6P24", new BKResource
					{
						Keys = 264
					}
				},

				{
					"L7P1", new BKResource
					{
						Keys = 85
					}
				},

				{
					"L7P2", new BKResource
					{
						Keys = 93
					}
				},

				{
					"L7P3", new BKResource
					{
						Keys = 102
					}
				},

				{
					"L7P4", new BKResource
					{
						Keys = 110
					}
				},

				{
					"L7P5", new BKResource
					{
						Keys = 119
					}
				},

				{
					"L7P6", new BKResource
					{
						Keys = 127
					}
				},

				{
					"L7P7", new BKResource
					{
						Keys = 136
					}
				},

				{
					"L7P8", new BKResource
					{
						Keys = 144
					}
				},

				{
					"L7P9", new BKResource
					{
						Keys = 153
					}
				},

				{
					"L7P10", new BKResource
					{
						Keys = 161
					}
				},

				{
					"L7P11", new BKResource
					{
						Keys = 170
					}
				},

				{
					"L7P12", new BKResource
					{
						Keys = 178
					}
				},

				{
					"L7P13", new BKResource
					{
						Keys = 187
					}
				},

				{
					"L7P14", new BKResource
					{
						Keys = 195
					}
				},

				{
					"L7P15", new BKResource
					{
						Keys = 204
					}
				},

				{
					"L7P16", new BKResource
					{
						Keys = 212
					}
				},

				{
					"L7P17", new BKResource
					{
						Keys = 221
					}
				},

				{
					"L7P18", new BKResource
					{
						Keys = 229
					}
				},

				{
					"L7P19", new BKResource
					{
						Keys = 238
					}
				},

				{
					"L7P20", new BKResource
					{
						Keys = 246
					}
				},

				{
					"L7P21", new BKResource
					{
						Keys = 255
					}
				},

				{
					"L7P22", new BKResource
					{
						Keys = 263
					}
				},

				{
					"L7P23", new BKResource
					{
						Keys = 272
					}
				},

				{
					"L7P24", new BKResource
					{
						Keys = 280
					}
				},

				{
					"L8P1", new BKResource
					{
						Keys = 90
					}
				},

				{
					"L8P2", new BKResource
					{
						Keys = 99
					}
				},

				{
					"L8P3", new BKResource
					{
						Keys = 108
					}
				},

				{
					"L8P4", new BKResource
					{
						Keys = 117
					}
				},

				{
					"L8P5", new BKResource
					{
						Keys = 126
					}
				},

				{
					"L8P6", new BKResource
					{
						Keys = 135
					}
				},

				{
					"L8P7", new BKResource
					{
						Keys = 144
					}
				},

				{
					"L8P8", new BKResource
					{
						Keys = 153
					}
				},

				{
					"L8P9", new BKResource
					{
						Keys = 162
					}
				},

				{
					"L8P10", new BKResource
					{
						Keys = 171
					}
				},

				{
					"L8P11", new BKResource
					{
						Keys = 180
					}
				},

				{
					"L8P12", new BKResource
					{
						Keys = 189
					}
				},

				{
					"L8P13", new BKResource
					{
						Keys = 198
					}
				},

				{
					"L8P14", new BKResource
					{
						Keys = 207
					}
				},

				{
					"L8P15", new BKResource
					{
						Keys = 216
					}
				},

				{
					"L8P16", new BKResource
					{
						Keys = 225
					}
				},

				{
					"L8P17", new BKResource
					{
						Keys = 234
					}
				},

				{
					"L8P18", new BKResource
					{
						Keys = 243
					}
				},

				{
					"L8P19", new BKResource
					{
						Keys = 252
					}
				},

				{
					"L8P20", new BKResource
					{
						Keys = 261
					}
				},

				{
					"L8P21", new BKResource
					{
						Keys = 270
					}
				},

				{
					"L8P22", new BKResource
					{
						Keys = 279
					}
				},

				{
					"L8P23", new BKResource
					{
						Keys = 288
					}
				},

				{
					"L8P24", new BKResource
					{
						Keys = 297
					}
				},

				{
					"L8P25", new BKResource
					{
						Keys = 306
					}
				},

				{
					"L8P26", new BKResource
					{
						Keys = 315
					}
				},

				{
					"L8P27", new BKResource
					{
						Keys = 324
					}
				},

				{
					"L8P28", new BKResource
					{
						Keys = 333
					}
				},

				{
					"L9P1", new BKResource
					{
						Keys = 95
					}
				},

				{
					"L9P2", new BKResource
					{
						Keys = 104
					}
				},

				{
					"L9P3", new BKResource
					{
						Keys = 114
					}
				},

				{
					"L9P4", new BKResource
					{
						Keys = 123
					}
				},

				{
					"L9P5", new BKResource
					{
						Keys = 133
					}
				},

				{
					"L9P6", new BKResource
					{
						Keys = 142
					}
				},

				{
					"L9P7", new BKResource
					{
						Keys = 152
					}
				},

				{
					"L9P8", new BKResource
					{
						Keys = 161
					}
				},

				{
					"L9P9", new BKResource
					{
						Keys = 171
					}
				},

				{
					"L9P10", new BKResource
					{
						Keys = 180
					}
				},

				{
					"L9P11", new BKResource
					{
						Keys = 190
					}
				},

				{
					"L9P12", new BKResource
					{
						Keys = 199
					}
				},

				{
					"L9P13", new BKResource
					{
						Keys = 209
					}
				},

				{
					"L9P14", new BKResource
					{
						Keys = 218
					}
				},

				{
					"L9P15", new BKResource
					{
						Keys = 228
					}
				},

				{
					"L9P16", new BKResource
					{
						Keys = 237
					}
				},

				{
					"L9P17", new BKResource
					{
						Keys = 247
					}
				},

				{
					"L9P18", new BKResource
					{
						Keys = 256
					}
				},

				{
					"L9P19", new BKResource
					{
						Keys = 266
					}
				},

				{
					"L9P20", new BKResource
					{
						Keys = 275
					}
				},

				{
					"L9P21", new BKResource
					{
						Keys = 285
					}
				},

				{
					"L9P22", new BKResource
					{
						Keys = 294
					}
				},

				{
					"L9P23", new BKResource
					{
						Keys = 304
					}
				},

				{
					"L9P24", new BKResource
					{
						Keys = 313
					}
				},

				{
					"L9P25", new BKResource
					{
						Keys = 323
					}
				},

				{
					"L9P26", new BKResource
					{
						Keys = 332
					}
				},

				{
					"L9P27", new BKResource
					{
						Keys = 342
					}
				},

				{
					"L9P28", new BKResource
					{
						Keys = 351
					}
				},

				{
					"L10P1", new BKResource
					{
						Keys = 100
					}
				},

				{
					"L10P2", new BKResource
					{
						Keys = 110
					}
				},

				{
					"L10P3", new BKResource
					{
						Keys = 120
					}
				},

				{
					"L10P4", new BKResource
					{
						Keys = 130
					}
				},

				{
					"L10P5", new BKResource
					{
						Keys = 140
					}
				},

				{
					"L10P6", new BKResource
					{
						Keys = 150
					}
				},

				{
					"L10P7", new BKResource
					{
						Keys = 160
					}
				},

				{
					"L10P8", new BKResource
					{
						Keys = 170
					}
				},

				{
					"L10P9", new BKResource
					{
						Keys = 180
					}
				},

				{
					"L10P10", new BKResource
					{
						Keys = 190
					}
				},

				{
					"L10P11", new BKResource
					{
						Keys = 200
					}
				},

				{
					"L10P12", new BKResource
					{
						Keys = 210
					}
				},

				{
					"L10P13", new BKResource
					{
						Keys = 220
					}
				},

				{
					"L10P14", new BKResource
					{
						Keys = 230
					}
				},

				{
					"L10P15", new BKResource
					{
						Keys = 240
					}
				},

				{
					"L10P16", new BKResource
					{
						Keys = 250
					}
				},

				{
					"L10P17", new BKResource
					{
						Keys = 260
					}
				},

				{
					"L10P18", new BKResource
					{
						Keys = 270
					}
				},

				{
					"L10P19", new BKResource
					{
						Keys = 280
					}
				},

				{
					"L10P20", new BKResource
					{
						Keys = 290
					}
				},

				{
					"L10P21", new BKResource
					{
						Keys = 300
					}
				},

				{
					"L10P22", new BKResource
					{
						Keys = 310
					}
				},

				{
					"L10P23", new BKResource
					{
						Keys = 320
					}
				},

				{
					"L10P24", new BKResource
					{
						Keys = 330
					}
				},

				{
					"L10P25", new BKResource
					{
						Keys = 340
					}
				},

				{
					"L10P26", new BKResource
					{
						Keys = 350
					}
				},

				{
					"L10P27", new BKResource
					{
						Keys = 360
					}
				},

				{
					"L10P28", new BKResource
					{
						Keys = 370
					}
				},

				{
					"L11P1", new BKResource
					{
						Keys = 104
					}
				},

				{
					"L11P2", new BKResource
					{
						Keys = 115
					}
				},

				{
					"L11P3", new BKResource
					{
						Keys = 125
					}
				},

				{
					"L11P4", new BKResource
					{
						Keys = 136
					}
				},

				{
					"L11P5", new BKResource
					{
						Keys = 147
					}
				},

				{
					"L11P6", new BKResource
					{
						Keys = 157
					}
				},

				{
					"L11P7", new BKResource
					{
						Keys = 168
					}
				},

				{
					"L11P8", new BKResource
					{
						Keys = 178
					}
				},

				{
					"L11P9", new BKResource
					{
						Keys = 188
					}
				},

				{
					"L11P10", new BKResource
					{
						Keys = 199
					}
				},

				{
					"L11P11", new BKResource
					{
						Keys = 209
					}
				},

				{
					"L11P12", new BKResource
					{
						Keys = 220
					}
				},

				{
					"L11P13", new BKResource
					{
						Keys = 230
					}
				},

				{
					"L11P14", new BKResource
					{
						Keys = 241
					}
				},

				{
					"L11P15", new BKResource
					{
						Keys = 251
					}
				},

				{
					"L11P16", new BKResource
					{
						Keys = 262
					}
				},

				{
					"L11P17", new BKResource
					{
						Keys = 273
					}
				},

				{
					"L11P18", new BKResource
					{
						Keys = 283
					}
				},

				{
					"L11P19", new BKResource
					{
						Keys = 294
					}
				},

				{
					"L11P20", new BKResource
					{
						Keys = 304
					}
				},

				{
					"L11P21", new BKResource
					{
						Keys = 315
					}
				},

				{
					"L11P22", new BKResource
					{
						Keys = 325
					}
				},

				{
					"L11P23", new BKResource
					{
						Keys = 336
					}
				},

				{
					"L11P24", new BKResource
					{
						Keys = 346
					}
				},

				{
					"L11P25", new BKResource
					{
						Keys = 356
					}
				},

				{
					"L11P26", new BKResource
					{
						Keys = 367
					}
				},

				{
					"L11P27", new BKResource
					{
						Keys = 377
					}
				},

				{
					"L11P28", new BKResource
					{
						Keys = 388
					}
				},

				{
					"L12P1", new BKResource
					{
						Keys = 110
					}
				},

				{
					"L12P2", new BKResource
					{
						Keys = 121
					}
				},

				{
					"L12P3", new BKResource
					{
						Keys = 132
					}
				},

				{
					"L12P4", new BKResource
					{
						Keys = 143
					}
				},

				{
					"L12P5", new BKResource
					{
						Keys = 154
					}
				},

				{
					"L12P6", new BKResource
					{
						Keys = 165
					}
				},

				{
					"L12P7", new BKResource
					{
						Keys = 176
					}
				},

				{
					"L12P8", new BKResource
					{
						Keys = 187
					}
				},

				{
					"L12P9", new BKResource
					{
						Keys = 198
					}
				},

				{
					"L12P10", new BKResource
					{
						Keys = 209
					}
				},

				{
					"L12P11", new BKResource
					{
						Keys = 220
					}
				},

				{
					"L12P12", new BKResource
					{
						Keys = 231
					}
				},

				{
					"L12P13", new BKResource
					{
						Keys = 242
					}
				},

				{
					"L12P14", new BKResource
					{
						Keys = 253
					}
				},

				{
					"L12P15", new BKResource
					{
						Keys = 264
					}
				},

				{
					"L12P16", new BKResource
					{
						Keys = 275
					}
				},

				{
					"L12P17", new BKResource
					{
						Keys = 286
					}
				},

				{
					"L12P18", new BKResource
					{
						Keys = 297
					}
				},

				{
					"L12P19", new BKResource
					{
						Keys = 308
					}
				},

				{
					"L12P20", new BKResource
					{
						Keys = 319
					}
				},

				{
					"L12P21", new BKResource
					{
						Keys = 330
					}
				},

				{
					"L12P22", new BKResource
					{
						Keys = 341
					}
				},

				{
					"L12P23", new BKResource
					{
						Keys = 352
					}
				},

				{
					"L12P24", new BKResource
					{
						Keys = 363
					}
				},

				{
					"L12P25", new BKResource
					{
						Keys = 374
					}
				},

				{
					"L12P26", new BKResource
					{
						Keys = 385
					}
				},

				{
					"L12P27", new BKResource
					{
						Keys = 396
					}
				},

				{
					"L12P28", new BKResource
					{
						Keys = 407
					}
				},

				{
					"L12P29", new BKResource
					{
						Keys = 418
					}
				},

				{
					"L12P30", new BKResource
					{
						Keys = 429
					}
				},

				{
					"L12P31", new BKResource
					{
						Keys = 440
					}
				},

				{
					"L12P32", new BKResource
					{
						Keys = 451
					}
				},

				{
					"L13P1", new BKResource
					{
						Keys = 115
					}
				},

				{
					"L13P2", new BKResource
					{
						Keys = 126
					}
				},

				{
					"L13P3", new BKResource
					{
						Keys = 138
					}
				},

				{
					"L13P4", new BKResource
					{
						Keys = 149
					}
				},

				{
					"L13P5", new BKResource
					{
						Keys = 161
					}
				},

				{
					"L13P6", new BKResource
					{
						Keys = 172
					}
				},

				{
					"L13P7", new BKResource
					{
						Keys = 184
					}
				},

				{
					"L13P8", new BKResource
					{
						Keys = 195
					}
				},

				{
					"L13P9", new BKResource
					{
						Keys = 207
					}
				},

				{
					"L13P10", new BKResource
					{
						Keys = 218
					}
				},

				{
					"L13P11", new BKResource
					{
						Keys = 230
					}
				},

				{
					"L13P12", new BKResource
					{
						Keys = 241
					}
				},

				{
					"L13P13", new BKResource
					{
						Keys = 253
					}
				},

				{
					"L13P14", new BKResource
					{
						Keys = 264
					}
				},

				{
					"L13P15", new BKResource
					{
						Keys = 276
					}
				},

				{
					"L13P16", new BKResource
					{
						Keys = 287
					}
				},

				{
					"L13P17", new BKResource
					{
						Keys = 299
					}
				},

				{
					"L13P18", new BKResource
					{
						Keys = 310
					}
				},

				{
					"L13P19", new BKResource
					{
						Keys = 322
					}
				},

				{
					"L13P20", new BKResource
					{
						Keys = 333
					}
				},

				{
					"L13P21", new BKResource
					{
						Keys = 345
					}
				},

				{
					"L13P22", new BKResource
					{
						Keys = 356
					}
				},

				{
					"L13P23", new BKResource
					{
						Keys = 368
					}
				},

				{
					"L13P24", new BKResource
					{
						Keys = 379
					}
				},

				{
					"L13P25", new BKResource
					{
						Keys = 391
					}
				},

				{
					"L13P26", new BKResource
					{
						Keys = 402
					}
				},

				{
					"L13P27", new BKResource
					{
						Keys = 414
					}
				},

				{
					"L13P28", new BKResource
					{
						Keys = 425
					}
				},

				{
					"L13P29", new BKResource
					{
						Keys = 437
					}
				},

				{
					"L13P30", new BKResource
					{
						Keys = 448
					}
				},

				{
					"L13P31", new BKResource
					{
						Keys = 460
					}
				},

				{
					"L13P32", new BKResource
					{
						Keys = 471
					}
				},

				{
					"L14P1", new BKResource
					{
						Keys = 120
					}
				},

				{
					"L14P2", new BKResource
					{
						Keys = 132
					}
				},

				{
					"L14P3", new BKResource
					{
						Keys = 144
					}
				},

				{
					"L14P4", new BKResource
					{
						Keys = 156
					}
				},

				{
					"L14P5", new BKResource
					{
						Keys = 168
					}
				},

				{
					"L14P6", new BKResource
					{
						Keys = 180
					}
				},

				{
					"L14P7", new BKResource
					{
						Keys = 192
					}
				},

				{
					"L14P8", new BKResource
					{
						Keys = 204
					}
				},

				{
					"L14P9", new BKResource
					{
						Keys = 216
					}
				},

				{
					"L14P10", new BKResource
					{
						Keys = 228
					}
				},

				{
					"L14P11", new BKResource
					{
						Keys = 240
					}
				},

				{
					"L14P12", new BKResource
					{
						Keys = 252
					}
				},

				{
					"L14P13", new BKResource
					{
						Keys = 264
					}
				},

				{
					"L14P14", new BKResource
					{
						Keys = 276
					}
				},

				{
					"L14P15", new BKResource
					{
						Keys = 288
					}
				},

				{
					"L14P16", new BKResource
					{
						Keys = 300
					}
				},

				{
					"L14P17", new BKResource
					{
						Keys = 312
					}
				},

				{
					"L14P18", new BKResource
					{
						Keys = 324
					}
				},

				{
					"L14P19", new BKResource
					{
						Keys = 336
					}
				},

				{
					"L14P20", new BKResource
					{
						Keys = 348
					}
				},

				{
					"L14P21", new BKResource
					{
						Keys = 360
					}
				},

				{
					"L14P22", new BKResource
					{
						Keys = 372
					}
				},

				{
					"L14P23", new BKResource
					{
						Keys = 384
					}
				},

				{
					"L14P24", new BKResource
					{
						Keys = 396
					}
				},

				{
					"L14P25", new BKResource
					{
						Keys = 408
					}
				},

				{
					"L14P26", new BKResource
					{
						Keys = 420
					}
				},

				{
					"L14P27", new BKResource
					{
						Keys = 432
					}
				},

				{
					"L14P28", new BKResource
					{
						Keys = 444
					}
				},

				{
					"L14P29", new BKResource
					{
						Keys = 456
					}
				},

				{
					"L14P30", new BKResource
					{
						Keys = 468
					}
				},

				{
					"L14P31", new BKResource
					{
						Keys = 480
					}
				},

				{
					"L14P32", new BKResource
					{
						Keys = 492
					}
				},

				{
					"L15P1", new BKResource
					{
						Keys = 125
					}
				},

				{
					"L15P2", new BKResource
					{
						Keys = 137
					}
				},

				{
					"L15P3", new BKResource
					{
						Keys = 150
					}
				},

				{
					"L15P4", new BKResource
					{
						Keys = 162
					}
				},

				{
					"L15P5", new BKResource
					{
						Keys = 175
					}
				},

				{
					"L15P6", new BKResource
					{
						Keys = 187
					}
				},

				{
					"L15P7", new BKResource
					{
						Keys = 200
					}
				},

				{
					"L15P8", new BKResource
					{
						Keys = 212
					}
				},

				{
					"L15P9", new BKResource
					{
						Keys = 225
					}
				},

				{
					"L15P10", new BKResource
					{
						Keys = 237
					}
				},

				{
					"L15P11", new BKResource
					{
						Keys = 250
					}
				},

				{
					"L15P12", new BKResource
					{
						Keys = 262
					}
				},

				{
					"L15P13", new BKResource
					{
						Keys = 275
					}
				},

				{
					"L15P14", new BKResource
					{
						Keys = 287
					}
				},

				{
					"L15P15", new BKResource
					{
						Keys = 300
					}
				},

				{
					"L15P16", new BKResource
					{
						Keys = 312
					}
				},

				{
					"L15P17", new BKResource
					{
						Keys = 325
					}
				},

				{
					"L15P18", new BKResource
					{
						Keys = 337
					}
				},

				{
					"L15P19", new BKResource
					{
						Keys = 350
					}
				},

				{
					"L15P20", new BKResource
					{
						Keys = 362
					}
				},

				{
					"L15P21", new BKResource
					{
						Keys = 375
					}
				},

				{
					"L15P22", new BKResource
					{
						Keys = 387
					}
				},

				{
					"L15P23", new BKResource
					{
						Keys = 400
					}
				},

				{
					"L15P24", new BKResource
					{
						Keys = 412
					}
				},

				{
					"L15P25", new BKResource
					{
						Keys = 425
					}
				},

				{
					"L15P26", new BKResource
					{
						Keys = 437
					}
				},

				{
					"L15P27", new BKResource
					{
						Keys = 450
					}
				},

				{
					"L15P28", new BKResource
					{
						Keys = 462
					}
				},

				{
					"L15P29", new BKResource
					{
						Keys = 475
					}
				},

				{
					"L15P30", new BKResource
					{
						Keys = 487
					}
				},

				{
					"L15P31", new BKResource
					{
						Keys = 500
					}
				},

				{
					"L15P32", new BKResource
					{
						Keys = 512
					}
				},

				{
					"L16P1", new BKResource
					{
						Keys = 130
					}
				},

				{
					"L16P2", new BKResource
					{
						Keys = 143
					}
				},

				{
					"L16P3", new BKResource
					{
						Keys = 156
					}
				},

				{
					"L16P4", new BKResource
					{
						Keys = 169
					}
				},

				{
					"L16P5", new BKResource
					{
						Keys = 182
					}
				},

				{
					"L16P6", new BKResource
					{
						Keys = 195
					}
				},

				{
					"L16P7", new BKResource
					{
						Keys = 208
					}
				},

				{
					"L16P8", new BKResource
					{
						Keys = 220
					}
				},

				{
					"L16P9", new BKResource
					{
						Keys = 233
					}
				},

				{
					"L16P10", new BKResource
					{
						Keys = 246
					}
				},

				{
					"L16P11", new BKResource
					{
						Keys = 260
					}
				},

				{
					"L16P12", new BKResource
					{
						Keys = 273
					}
				},

				{
					"L16P13", new BKResource
					{
						Keys = 286
					}
				},

				{
					"L16P14", new BKResource
					{
						Keys = 299
					}
				},

				{
					"L16P15", new BKResource
					{
						Keys = 312
					}
				},

				{
					"L16P16", new BKResource
					{
						Keys = 325
					}
				},

				{
					"L16P17", new BKResource
					{
						Keys = 338
					}
				},

				{
					"L16P18", new BKResource
					{
						Keys = 351
					}
				},

				{
					"L16P19", new BKResource
					{
						Keys = 364
					}
				},

				{
					"L16P20", new BKResource
					{
						Keys = 377
					}
				},

				{
					"L16P21", new BKResource
					{
						Keys = 390
					}
				},

				{
					"L16P22", new BKResource
					{
						Keys = 403
					}
				},

				{
					"L16P23", new BKResource
					{
						Keys = 416
					}
				},

				{
					"L16P24", new BKResource
					{
						Keys = 428
					}
				},

				{
					"L16P25", new BKResource
					{
						Keys = 441
					}
				},

				{
					"L16P26", new BKResource
					{
						Keys = 454
					}
				},

				{
					"L16P27", new BKResource
					{
						Keys = 467
					}
				},

				{
					"L16P28", new BKResource
					{
						Keys = 480
					}
				},

				{
					"L16P29", new BKResource
					{
						Keys = 493
					}
				},

				{
					"L16P30", new BKResource
					{
						Keys = 506
					}
				},

				{
					"L16P31", new BKResource
					{
						Keys = 520
					}
				},

				{
					"L16P32", new BKResource
					{
						Keys = 533
					}
				},

				{
					"L16P33", new BKResource
					{
						Keys = 546
					}
				},

				{
					"L16P34", new BKResource
					{
						Keys = 559
					}
				},

				{
					"L16P35", new BKResource
					{
						Keys = 572
					}
				},

				{
					"L16P36", new BKResource
					{
						Keys = 585
					}
				},

				{
					"L17P1", new BKResource
					{
						Keys = 135
					}
				},

				{
					"L17P2", new BKResource
					{
						Keys = 148
					}
				},

				{
					"L17P3", new BKResource
					{
						Keys = 162
					}
				},

				{
					"L17P4", new BKResource
					{
						Keys = 175
					}
				},

				{
					"L17P5", new BKResource
					{
						Keys = 189
					}
				},

				{
					"L17P6", new BKResource
					{
						Keys = 202
					}
				},

				{
					"L17P7", new BKResource
					{
						Keys = 216
					}
				},

				{
					"L17P8", new BKResource
					{
						Keys = 229
					}
				},

				{
					"L17P9", new BKResource
					{
						Keys = 243
					}
				},

				{
					"L17P10", new BKResource
					{
						Keys = 256
					}
				},

				{
					"L17P11", new BKResource
					{
						Keys = 270
					}
				},

				{
					"L17P12", new BKResource
					{
						Keys = 283
					}
				},

				{
					"L17P13", new BKResource
					{
						Keys = 297
					}
				},

				{
					"L17P14", new BKResource
					{
						Keys = 310
					}
				},

				{
					"L17P15", new BKResource
					{
						Keys = 324
					}
				},

				{
					"L17P16", new BKResource
					{
						Keys = 337
					}
				},

				{
					"L17P17", new BKResource
					{
						Keys = 351
					}
				},

				{
					"L17P18", new BKResource
					{
						Keys = 364
					}
				},

				{
					"L17P19", new BKResource
					{
						Keys = 378
					}
				},

				{
					"L17P20", new BKResource
					{
						Keys = 391
					}
				},

				{
					"L17P21", new BKResource
					{
						Keys = 405
					}
				},

				{
					"L17P22", new BKResource
					{
						Keys = 418
					}
				},

				{
					"L17P23", new BKResource
					{
						Keys = 432
					}
				},

				{
					"L17P24", new BKResource
					{
						Keys = 445
					}
				},

				{
					"L17P25", new BKResource
					{
						Keys = 459
					}
				},

				{
					"L17P26", new BKResource
					{
						Keys = 472
					}
				},

				{
					"L17P27", new BKResource
					{
						Keys = 486
					}
				},

				{
					"L17P28", new BKResource
					{
						Keys = 499
					}
				},

				{
					"L17P29", new BKResource
					{
						Keys = 513
					}
				},

				{
					"L17P30", new BKResource
					{
						Keys = 526
					}
				},

				{
					"L17P31", new BKResource
					{
						Keys = 540
					}
				},

				{
					"L17P32", new BKResource
					{
						Keys = 553
					}
				},

				{
					"L17P33", new BKResource
					{
						Keys = 567
					}
				},

				{
					"L17P34", new BKResource
					{
						Keys = 580
					}
				},

				{
					"L17P35", new BKResource
					{
						Keys = 594
					}
				},

				{
					"L17P36", new BKResource
					{
						Keys = 607
					}
				},

				{
					"L18P1", new BKResource
					{
						Keys = 140
					}
				},

				{
					"L18P2", new BKResource
					{
						Keys = 154
					}
				},

				{
					"L18P3", new BKResource
					{
						Keys = 168
					}
				},

				{
					"L18P4", new BKResource
					{
						Keys = 182
					}
				},

				{
					"L18P5", new BKResource
					{
						Keys = 196
					}
				},

				{
					"L18P6", new BKResource
					{
						Keys = 210
					}
				},

				{
					"L18P7", new BKResource
					{
						Keys = 224
					}
				},

				{
					"L18P8", new BKResource
					{
						Keys = 238
					}
				},

				{
					"L18P9", new BKResource
					{
						Keys = 252
					}
				},

				{
					"L18P10", new BKResource
					{
						Keys = 266
					}
				},

				{
					"L18P11", new BKResource
					{
						Keys = 280
					}
				},

				{
					"L18P12", new BKResource
					{
						Keys = 294
					}
				},

				{
					"L18P13", new BKResource
					{
						Keys = 308
					}
				},

				{
					"L18P14", new BKResource
					{
						Keys = 322
					}
				},

				{
					"L18P15", new BKResource
					{
						Keys = 336
					}
				},

				{
					"L18P16", new BKResource
					{
						Keys = 350
					}
				},

				{
					"L18P17", new BKResource
					{
						Keys = 364
					}
				},

				{
					"L18P18", new BKResource
					{
						Keys = 378
					}
				},

				{
					"L18P19", new BKResource
					{
						Keys = 392
					}
				},

				{
					"L18P20", new BKResource
					{
						Keys = 406
					}
				},

				{
					"L18P21", new BKResource
					{
						Keys = 420
					}
				},

				{
					"L18P22", new BKResource
					{
						Keys = 434
					}
				},

				{
					"L18P23", new BKResource
					{
						Keys = 448
					}
				},

				{
					"L18P24", new BKResource
					{
						Keys = 462
					}
				},

				{
					"L18P25", new BKResource
					{
						Keys = 476
					}
				},

				{
					"L18P26", new BKResource
					{
						Keys = 490
					}
				},

				{
					"L18P27", new BKResource
					{
						Keys = 504
					}
				},

				{
					"L18P28", new BKResource
					{
						Keys = 518
					}
				},

				{
					"L18P29", new BKResource
					{
						Keys = 532
					}
				},

				{
					"L18P30", new BKResource
					{
						Keys = 546
					}
				},

				{
					"L18P31", new BKResource
					{
						Keys = 560
					}
				},

				{
					"L18P32", new BKResource
					{
						Keys = 574
					}
				},

				{
					"L18P33", new BKResource
					{
						Keys = 588
					}
				},

				{
					"L18P34", new BKResource
					{
						Keys = 602
					}
				},

				{
					"L18P35", new BKResource
					{
						Keys = 616
					}
				},

				{
					"L18P36", new BKResource
					{
						Keys = 630
					}
				},

				{
					"L19P1", new BKResource
					{
						Keys = 145
					}
				},

				{
					"L19P2", new BKResource
					{
						Keys = 159
					}
				},

				{
					"L19P3", new BKResource
					{
						Keys = 174
					}
				},

				{
					"L19P4", new BKResource
					{
						Keys = 188
					}
				},

				{
					"L19P5", new BKResource
					{
						Keys = 203
					}
				},

				{
					"L19P6", new BKResource
					{
						Keys = 217
					}
				},

				{
					"L19P7", new BKResource
					{
						Keys = 232
					}
				},

				{
					"L19P8", new BKResource
					{
						Keys = 246
					}
				},

				{
					"L19P9", new BKResource
					{
						Keys = 261
					}
				},

				{
					"L19P10", new BKResource
					{
						Keys = 275
					}
				},

				{
					"L19P11", new BKResource
					{
						Keys = 290
					}
				},

				{
					"L19P12", new BKResource
					{
						Keys = 304
					}
				},

				{
					"L19P13", new BKResource
					{
						Keys = 319
					}
				},

				{
					"L19P14", new BKResource
					{
						Keys = 333
					}
				},

				{
					"L19P15", new BKResource
					{
						Keys = 348
					}
				},

				{
					"L19P16", new BKResource
					{
						Keys = 362
					}
				},

				{
					"L19P17", new BKResource
					{
						Keys = 377
					}
				},

				{
					"L19P18", new BKResource
					{
						Keys = 391
					}
				},

				{
					"L19P19", new BKResource
					{
						Keys = 406
					}
				},

				{
					"L19P20", new BKResource
					{
						Keys = 420
					}
				},

				{
					"L19P21", new BKResource
					{
						Keys = 435
					}
				},

				{
					"L19P22", new BKResource
					{
						Keys = 449
					}
				},

				{
					"L19P23", new BKResource
					{
						Keys = 464
					}
				},

				{
					"L19P24", new BKResource
					{
						Keys = 478
					}
				},

				{
					"L19P25", new BKResource
					{
						Keys = 493
					}
				},

				{
					"L19P26", new BKResource
					{
						Keys = 507
					}
				},

				{
					"L19P27", new BKResource
					{
						Keys = 522
					}
				},

				{
					"L19P28", new BKResource
					{
						Keys = 536
					}
				},

				{
					"L19P29", new BKResource
					{
						Keys = 551
					}
				},

				{
					"L19P30", new BKResource
					{
						Keys = 565
					}
				},

				{
					"L19P31", new BKResource
					{
						Keys = 580
					}
				},

				{
					"L19P32", new BKResource
					{
						Keys = 594
					}
				},

				{
					"L19P33", new BKResource
					{
						Keys = 609
					}
				},

				{
					"L19P34", new BKResource
					{
						Keys = 623
					}
				},

				{
					"L19P35", new BKResource
					{
						Keys = 638
					}
				},

				{
					"L19P36", new BKResource
					{
						Keys = 652
					}
				}
			};
		}
	}
}
