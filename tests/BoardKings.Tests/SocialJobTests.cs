using BoardKings.Game.ServerMock.Server;
using BoardKings.GUI.Leaderboard;
using BoardKings.GUI.Leaderboard.PlayerList;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace BoardKings.Tests
{
	// Jobs D8-D13 (issue 28) from the program's start: live players, the leaderboard, friends, invites, the party, Twitter.
	public class SocialJobTests
	{
		private const string MockPlayer = "default dana";
		private const string Twitter = "Game/UICanvas/Popup_TwitterShare(Clone)/";
		private const string MenuButton = "Game/UICanvas/MainMenuButton/_button";
		private const string SidePanel = "Game/UICanvas/SidePanel/_shownContentContainer/";

		// each test's player is new to the mock server
		public SocialJobTests()
		{
			PlayerPrefs.DeleteAll();
			MockServerPlayerData.ClearPlayerData(MockPlayer);
		}

		private static string Text(string path)
		{
			return GameObject.Find(path).GetComponent<Text>().text;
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

		// D9: the side menu's leaderboard button asks the mock for the leaderboards (getgloballeaderboard); the global list shows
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
		}

		// D13: the start's Twitter popup offers its gems; tweeting sends ClaimTwitterReward (the mock adds the gems to the saved
		// player), opens the tweet's page, and the gems reach the HUD.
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
			Assert.Equal((gems + 150).ToString("N0"), Text("Game/UICanvas/MainPanel/Gems"));
			Assert.Null(GameObject.Find(Twitter + "TweetButton"));
		}
	}
}
