using System.Linq;
using BoardKings.Board;
using BoardKings.Building;
using BoardKings.Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace BoardKings.Tests
{
	// Issue 26 (jobs C9-C15) from the program's start: the board's own panels.
	public class BoardAreaJobTests
	{
		private const string Info = "Game/UICanvas/BuildingInfo/Current";

		// the program started and its board built
		private static GameRun StartOnTheBoard()
		{
			var run = GameRun.Start(100);
			for (int i = 0; i < 50 && Object.FindObjectsOfType<BuildingTileView>().Length == 0; i++) run.Frames(10);
			return run;
		}

		// C14: a long press on a regular building's tile opens the building info panel over it with the coins for passing and landing;
		// the card building has no info to show.
		[Fact]
		public void ALongPressOnABuildingShowsItsInfo()
		{
			var run = StartOnTheBoard();
			var board = run.Get<IBoardModel>();
			var tiles = Object.FindObjectsOfType<BuildingTileView>();
			var card = tiles.First(view => board.GetBuildingById(view.BuildingTileIndex).Type == BuildingType.Card);
			var regular = tiles.First(view => board.GetBuildingById(view.BuildingTileIndex).Type == BuildingType.Regular);

			Program.Press(Program.PathOf(card.transform));
			Assert.Null(Program.Find(Info + "/_passby"));

			Program.Press(Program.PathOf(regular.transform));
			Assert.NotNull(Program.Find(Info + "/_iconHouse"));
			Assert.Equal("20", Program.Find(Info + "/_passby/_passbyAmount").GetComponent<Text>().text);
			Assert.Equal("100", Program.Find(Info + "/_landon/_landonAmount").GetComponent<Text>().text);
		}
	}
}
