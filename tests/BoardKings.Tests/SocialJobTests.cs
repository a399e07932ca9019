using System.Collections.Generic;
using System.Linq;
using BK.FriendConnector;
using BoardKings.Board;
using BoardKings.Board.Signals;
using BoardKings.Economy;
using BoardKings.Game.ServerMock.Server;
using BoardKings.GUI.Leaderboard;
using BoardKings.GUI.Leaderboard.PlayerList;
using BoardKings.MiniGames.PiggyBank;
using BoardKings.Player.AvatarInfoPanel;
using BoardKings.Player.Remote;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace BoardKings.Tests
{
	// From the program's start: live players, the leaderboard, friends, invites, the party, Twitter.
	public class SocialJobTests
	{
		private const string MockPlayer = "default dana";
		private const string Twitter = "Game/UICanvas/Popup_TwitterShare(Clone)/";
		private const string MenuButton = "Game/UICanvas/MainMenuButton/_button";
		private const string SidePanel = "Game/UICanvas/SidePanel/_shownContentContainer/";
		private const string Popups = "Game/UICanvas/PopupManager/_popupCanvas/";

		// each test's player is new to the mock server
		public SocialJobTests()
		{
			PlayerPrefs.DeleteAll();
			MockServerPlayerData.ClearPlayerData(MockPlayer);
		}

		// the first active object at the path, as the host clicks it
		private static GameObject Find(string path)
		{
			return BoardKings.Example.Program.Find(path);
		}

		private static void NoException(GameRun run)
		{
			Assert.DoesNotContain(run.Log, line => line.StartsWith("Exception"));
		}

		private static string Text(string path)
		{
			return Find(path).GetComponent<Text>().text;
		}

		// the start's Twitter popup closed, the side menu opened
		private static GameRun StartToSideMenu()
		{
			var run = GameRun.Start(600);
			run.Click(Twitter + "CloseButton");
			run.Frames(30);
			run.Click(MenuButton);
			run.Frames(30);
			return run;
		}

		// the tile that a remote player stands on (alone, not stepping), else -1
		private static int TileOf(IBoardModel board, RemotePlayerView player)
		{
			if (player.IsAnimating) return -1;
			return Enumerable.Range(0, board.PathTileCount)
				.FirstOrDefault(tile => Vector3.Distance(board.GetPathTile((byte)tile).GridCell.WorldPosition, player.transform.position) < 0.01f, -1);
		}

		// a start with the mock live players' setting on, the Twitter popup closed
		private static GameRun StartWithLivePlayers(int seed)
		{
			var run = GameRun.StartWithLivePlayers(seed, 600);
			run.Click(Twitter + "CloseButton");
			return run;
		}

		// With the mock live players' setting on (the remote events' configuration, as the README says to add it to the game's
		// configuration file), after 20 s of game time the mock's live players (BKMockRemoteEventService) come onto the board, each
		// with its name panel, and walk from tile to tile; a click on a walker's panel focuses that panel, which shows the player's
		// name (a click on another player's panel focuses that one, and the invisible overlay then around it closes it).
		[Fact]
		public void LivePlayersWalkOnTheBoardAndTheirPanelShowsTheirName()
		{
			var run = StartWithLivePlayers(3);
			var board = run.Get<IBoardModel>();
			var firstTiles = new Dictionary<string, int>();
			RemotePlayerView walker = null;
			for (int frames = 0; frames < 900 && walker == null; frames += 5)
			{
				run.Frames(5);
				foreach (var player in Object.FindObjectsOfType<RemotePlayerView>())
				{
					int tile = TileOf(board, player);
					if (tile < 0) continue;
					if (!firstTiles.ContainsKey(player.PublicId)) firstTiles[player.PublicId] = tile;
					else if (firstTiles[player.PublicId] != tile) walker = player;
				}
			}
			Assert.NotNull(walker);
			Assert.Equal("Game/RemotePlayers/RemotePlayer(" + walker.PublicId + ")", BoardKings.Example.Program.PathOf(walker.transform));

			var panels = run.Get<IAvatarInfoPanelManager>();
			AvatarInfoPanelController panel = null;
			foreach (var each in Object.FindObjectsOfType<AvatarInfoPanelController>())
			{
				run.Click(BoardKings.Example.Program.PathOf(each.transform));
				if (panels.IsFocusedAvatar(walker)) { panel = each; break; }
				// another player's panel: a tap on the invisible overlay around it closes it
				run.Click("Game/UICanvas/Overlay/Invisible");
			}
			Assert.NotNull(panel);
			Assert.True(panel.IsFocused);
			Assert.Contains(panel.transform.Find("_nameText").GetComponent<Text>().text, new[] { "Dana K", "Eli R", "Maya L" });
			run.Frames(500);
			NoException(run);
		}

		// A live player's piggy bank game hides the engage button while it plays; a live player's build rebuilds the board,
		// whose pooled tiles end that game, and the button comes back: a click on it throws the dice. With seed 188 the rebuild comes
		// before that game's set-up has ended: it hid nothing, and the button keeps its state.
		[Theory]
		[InlineData(1)]
		[InlineData(188)]
		public void ABoardRebuiltDuringALivePlayersPiggyBankGameGivesTheEngageButtonBack(int seed)
		{
			var run = StartWithLivePlayers(seed);
			int rebuilds = 0;
			run.Get<BoardDataLoadedSignal>().AddListener((data, reset, reason) => rebuilds++);
			bool rebuiltDuringAGame = false;
			for (int frames = 0; frames < 6000 && !rebuiltDuringAGame; frames++)
			{
				bool playing = Object.FindObjectOfType<MiniGamePiggyBankView>() != null;
				int before = rebuilds;
				run.Frames(1);
				rebuiltDuringAGame = playing && rebuilds > before;
			}
			Assert.True(rebuiltDuringAGame);

			for (int i = 0; i < 20 && !run.Logged("Comms: Sending throwdice"); i++)
			{
				run.Click("Game/UICanvas/EngageButton");
				run.Frames(30);
			}
			Assert.True(run.Logged("Comms: Sending throwdice"));
		}

		// The side menu's leaderboard button asks the mock for the leaderboards (getgloballeaderboard); the global list shows
		// the best players first, each row with its rank, name and score.
		[Fact]
		public void TheSideMenuShowsTheGlobalLeaderboard()
		{
			var run = StartToSideMenu();
			run.Click(SidePanel + "MainMenu/LeaderboardButton");
			run.Frames(30);

			Assert.True(run.Logged("Comms: Sending getgloballeaderboard"));
			var best = run.Get<ILeaderboardModel>().GlobalLeaderboardList[0];
			var rows = GameObject.Find(SidePanel + "Leaderboard/Global").GetComponentsInChildren<LeaderBoardPlayerListItem>();
			Assert.NotEmpty(rows);
			Assert.Equal("1", rows[0].transform.Find("_rankNumberLabel").GetComponent<Text>().text);
			Assert.Equal(best.Name, rows[0].transform.Find("_profileName").GetComponent<Text>().text);
			Assert.Equal(best.Score.ToString(), rows[0].transform.Find("_scoreAmountLabel").GetComponent<Text>().text);
			NoException(run);
		}

		private const string Invite = SidePanel + "Invite/";
		private const string Friends = SidePanel + "ManageFriends/List/";
		private const string Search = "Game/UICanvas/Popup_SearchInGameFriends(Clone)/";

		// the side menu's invite content, then its friends' management
		private static GameRun StartToManageFriends()
		{
			var run = StartToSideMenu();
			run.Click(SidePanel + "MainMenu/InviteButton");
			run.Frames(30);
			run.Click(Invite + "ManageButton");
			run.Frames(30);
			return run;
		}

		// The friends' management lists the mock's two friendship requests (listfriendshipinvites, listfriends); accepting the
		// first makes them a friend, ignoring the second drops it, and deleting the friend (its delete button, then yes in the
		// DeleteFriend popup) blocks them: the lists on screen, the game's friends service and the mock's saved player agree.
		[Fact]
		public void FriendRequestsAreAcceptedOrIgnoredAndAFriendDeleted()
		{
			var run = StartToManageFriends();
			Assert.Equal("Dana K", Text(Friends + "PendingInviteItem(Clone)/_name"));
			Assert.Equal("Tom B", Text(Friends + "PendingInviteItem(Clone)[2]/_name"));

			run.Click(Friends + "PendingInviteItem(Clone)/AcceptButton");
			run.Frames(10);
			run.Click(Friends + "PendingInviteItem(Clone)/IgnoreButton");
			run.Frames(10);
			Assert.Equal("Dana K", Text(Friends + "FriendItem(Clone)/_name"));
			Assert.Null(Find(Friends + "PendingInviteItem(Clone)"));
			var friends = MockServerPlayerData.GetPlayerData(MockPlayer).FriendsData;
			Assert.Empty(friends.Requests);
			Assert.Equal("Dana K", Assert.Single(friends.Friends).Name);

			run.Click(Friends + "FriendItem(Clone)");
			run.Click(Friends + "FriendItem(Clone)/DeleteButton");
			run.Frames(30);
			Assert.Equal("DELETE DANA K?", Text(Popups + "Popup_DeleteFriend(Clone)/_nameLabel"));
			run.Click(Popups + "Popup_DeleteFriend(Clone)/yesButton");
			run.Frames(30);

			Assert.True(run.Logged("Comms: Sending blockplayer"));
			Assert.Empty(friends.Friends);
			Assert.Empty(run.Get<IFriendsManagementService>().Friends);
			Assert.NotNull(Find(SidePanel + "ManageFriends/_emptyState"));
			NoException(run);
		}

		// The friends' search by code: an empty code sends nothing, an unknown code finds no one (try again); the code of a mock player
		// shows them, and adding them sends the friendship request (inviteplayer) that the mock keeps.
		[Fact]
		public void SearchingACodeFindsThePlayerToAdd()
		{
			var run = StartToManageFriends();
			run.Click(SidePanel + "ManageFriends/SearchButton");
			run.Frames(30);

			run.Type(Search + "Input", "");
			Assert.False(run.Logged("Comms: Sending searchfriend"));
			run.Type(Search + "Input", "999999999");
			run.Frames(10);
			Assert.NotNull(Find(Search + "_tryAgainElement"));
			Assert.Null(Find(Search + "Player"));

			run.Type(Search + "Input", "100000003");
			run.Frames(10);
			Assert.Equal("Noa S", Text(Search + "Player/_nameLabel"));
			run.Click(Search + "Player/AddButton");
			run.Frames(10);

			Assert.True(run.Logged("Comms: Sending inviteplayer"));
			Assert.Contains("mock_friend_3", MockServerPlayerData.GetPlayerData(MockPlayer).FriendsData.SentRequests);
			Assert.NotNull(Find(Search + "Player/_friendshipPendingLabel"));
			NoException(run);
		}

		// A friend accepted makes the invite content's first friendship prize claimable; claiming it (claimfriendprize) gives
		// its 25 gems at the mock, in the game's resources and on the HUD, and the prize shows the friend who brought it. The Facebook invite
		// asks for the sign-in, which the SDK refuses (CantConnectFacebook).
		[Fact]
		public void AFriendsPrizeIsClaimedAndTheFacebookInviteAsksForTheSignIn()
		{
			var run = StartToManageFriends();
			run.Click(Friends + "PendingInviteItem(Clone)/AcceptButton");
			run.Frames(10);
			run.Click(MenuButton);
			run.Frames(30);
			run.Click(MenuButton);
			run.Frames(30);
			run.Click(SidePanel + "MainMenu/InviteButton");
			run.Frames(30);
			int gems = MockServerPlayerData.GetPlayerData(MockPlayer).PlayerData.Resources.PremiumCurrency;
			string prize = Invite + "Prizes/Prize Element #1/";
			Assert.Equal("25", Text(prize + "_prizeLabel"));

			run.Click(prize + "_claimButton");
			run.Frames(30);

			Assert.True(run.Logged("Comms: Sending claimfriendprize"));
			Assert.Equal(gems + 25, MockServerPlayerData.GetPlayerData(MockPlayer).PlayerData.Resources.PremiumCurrency);
			Assert.Equal(gems + 25, run.Get<IResourcesModel>().PremiumCurrency);
			for (int i = 0; i < 30 && Text("Game/UICanvas/MainPanel/Gems") != (gems + 25).ToString("N0"); i++) run.Frames(10);
			Assert.Equal((gems + 25).ToString("N0"), Text("Game/UICanvas/MainPanel/Gems"));
			Assert.Equal("Dana K", Text(prize + "_playerNameLabel"));
			Assert.Null(Find(prize + "_claimButton"));

			run.Click(Invite + "FacebookInvite/_notLoggedIn/ConnectButton");
			run.Frames(120);
			Assert.NotNull(Find(Popups + "Popup_CantConnectFacebook(Clone)"));
			NoException(run);
		}

		// The start's Twitter popup offers its gems; tweeting sends ClaimTwitterReward (the mock adds the gems to the saved
		// player), opens the tweet's page, and the gems reach the HUD; the player is saved with them (the next start reads them).
		[Fact]
		public void TweetingFromTheStartsPopupGivesItsGems()
		{
			var run = GameRun.Start(600);
			int gems = MockServerPlayerData.GetPlayerData(MockPlayer).PlayerData.Resources.PremiumCurrency;
			Assert.Equal("150", Text(Twitter + "GemsLabel"));

			run.Click(Twitter + "TweetButton");
			run.Frames(150);

			Assert.True(run.Logged("Comms: Sending ClaimTwitterReward"));
			Assert.True(run.Logged("Tweeting: http://twitter.com/intent/tweet"));
			Assert.Equal(gems + 150, MockServerPlayerData.GetPlayerData(MockPlayer).PlayerData.Resources.PremiumCurrency);
			Assert.Equal(gems + 150, Newtonsoft.Json.JsonConvert.DeserializeObject<MockServerPlayerData>(PlayerPrefs.GetString("SavedPlayer" + MockPlayer)).PlayerData.Resources.PremiumCurrency);
			Assert.Equal((gems + 150).ToString("N0"), Text("Game/UICanvas/MainPanel/Gems"));
			Assert.Null(GameObject.Find(Twitter + "TweetButton"));
			NoException(run);
		}
	}
}
