/*
 * Answers the tutorial expand-board command with one baked upgrade response. Its post-action
 * raises the card, carrot-king and gatcha buildings to level 1, sets rolls to unlock steal to 3,
 * makes a fake tutorial player the carrot king, saves, and returns the board in the response.
 */
using BoardKings.Commands.Interfaces;
using BoardKings.Game.ServerMock.Server;
using BoardKings.Player;
using BoardKings.Tutorial.Commands;
using BoardKings.Building;

namespace BoardKings.Tutorial.Server.StepPackGenerators
{
  public class ExpandBoardStepPackGenerator : BaseStepPackGenerator<TutorialExpandBoardCommand>
  {
    private static System.Action<MockServerPlayerData, TutorialServerContext, BoardKings.Building.ServerResponseBuildingUpgrade> SetupExpandBoard = delegate (MockServerPlayerData data, TutorialServerContext context, BoardKings.Building.ServerResponseBuildingUpgrade response)
    {
      foreach (BuildingData bd in data.BoardData.Buildings)
      {
        switch (bd.Type)
        {
          case BuildingType.Card:
          case BuildingType.CarrotKing:
          case BuildingType.Gatcha:
            // Buildings of any other type keep their current level.
            bd.Level = 1;
            break;
        }
      }

      data.RollsToUnlockSteal = 3;

      MinglePlayer mp = context.TutorialModel.GetTutorialPlayer("TutorialFakeId-1");
      data.CarrotKingPlayer = mp;

      // Saving before the board is cloned means the board expansion state sent back matches the
      // saved data.
      data.SavePlayerData();
      response.BoardExpansionState = data.BoardData.Clone();
    };

    /// <inheritdoc/>
    protected override IBakedResponse[] GetBakedResponses()
    {
      return new IBakedResponse[1] {
        StepGenerationUtils.GenerateBakedUpgradeResponse(null, postAction: SetupExpandBoard)
      };
    }
  }
}
