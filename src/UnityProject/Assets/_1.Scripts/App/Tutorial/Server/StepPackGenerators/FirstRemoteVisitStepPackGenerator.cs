/*
 * Scripts the tutorial first remote visit as six baked responses. The first is a dice throw to
 * path tile 12, the second a go-to-board response to "TutorialFakeId-1", and the rest are attack
 * throws to tiles 15, 5, 9 and 12. The go-to-board response picks its tile distribution in a
 * pre-action from the no-cash flag. The last attack throw hands the player's current quests back
 * through ReturnQuests.
 */
using System.Collections.Generic;
using BoardKings.Commands.Interfaces;
using BoardKings.Dice.Communication;
using BoardKings.Game.ServerMock.Server;
using BoardKings.Mingleboard.Data;
using BoardKings.Player;
using BoardKings.Tutorial.Commands;

namespace BoardKings.Tutorial.Server.StepPackGenerators
{
  public class FirstRemoteVisitStepPackGenerator : BaseStepPackGenerator<TutorialFirstRemoteVisitCommand>
  {
    private static System.Action<MockServerPlayerData, TutorialServerContext, BakedAttackThrowResponse> ReplenishQuest = delegate (MockServerPlayerData data, TutorialServerContext context, BakedAttackThrowResponse response)
    {
      response.ReturnQuests = data.CurrentQuests;
    };

    /// <inheritdoc/>
    protected override IBakedResponse[] GetBakedResponses()
    {
      return new IBakedResponse[6] {
        StepGenerationUtils.GenerateDiceThrowToPathTile(12),
        GetFirstVisitResponse(),
        StepGenerationUtils.GenerateAttackDiceThrowToPathTile(15),
        StepGenerationUtils.GenerateAttackDiceThrowToPathTile(5),
        StepGenerationUtils.GenerateAttackDiceThrowToPathTile(9),
        StepGenerationUtils.GenerateAttackDiceThrowToPathTile(12, ReplenishQuest)
      };
    }

    private BakedGoToBoardResponse GetFirstVisitResponse()
    {
      BakedGoToBoardResponse response = new BakedGoToBoardResponse
      {
        TargetPlayerId = "TutorialFakeId-1",
        TargetBoard = TutorialConsts.FirstVisitBoard()
      };

      // The distribution is picked inside the pre-action because it needs the context's feature
      // flags, and GetFirstVisitResponse itself has no context to read them from.
      response.PreAction = delegate (MockServerPlayerData data, TutorialServerContext context)
      {
        List<RemotePathTileData> distribution = TutorialConsts.FirstVisitDistribution(context.FeatureFlagsModel.NoCash);
        response.MingleTilesDistribution = distribution;
      };

      return response;
    }
  }
}
