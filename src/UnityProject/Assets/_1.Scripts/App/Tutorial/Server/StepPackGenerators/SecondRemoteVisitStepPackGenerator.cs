/*
 * Scripts the tutorial second remote visit as ten baked responses. First comes a throw to an
 * Airport building, then a go-to-board response to "TutorialFakeId-3". Attack throws follow to
 * tiles 23, 4 and 10, to a PiggyBank building, a piggy bank mini-game with fixed gains, and tile
 * 15. Two attack throws with fixed dice 3 and 5, then 2 and 2, finish it. Before the tile-23
 * throw, that tile's linked building on the attacked board is marked damaged, and the last throw
 * returns the current quests.
 */
using System.Collections.Generic;
using BoardKings.Commands.Interfaces;
using BoardKings.Dice.Communication;
using BoardKings.Economy;
using BoardKings.Game.ServerMock.Server;
using BoardKings.Mingleboard.Data;
using BoardKings.Player;
using BoardKings.Tutorial.Commands;
using BoardKings.Building;

namespace BoardKings.Tutorial.Server.StepPackGenerators
{
  public class SecondRemoteVisitStepPackGenerator : BaseStepPackGenerator<TutorialSecondRemoteVisitCommand>
  {
    private static System.Action<MockServerPlayerData, TutorialServerContext, BakedAttackThrowResponse> DamageLandedBuilding = delegate (MockServerPlayerData data, TutorialServerContext context, BakedAttackThrowResponse response)
    {
      // Tile 23 is the target of the first attack throw, so the building marked damaged is the one
      // linked to the tile that throw lands on.
      BoardKings.Path.Data.PathTileData tileData = data.AttackPlayerBoardData.Tiles[23];

      data.AttackPlayerBoardData.Buildings[(int)tileData.LinkedBuildingIndex].IsDamaged = true;

      data.SavePlayerData();
    };

    /// <summary>
    /// Attached only to the final attack throw, so the player's quests come back when the visit
    /// ends.
    /// </summary>
    private static System.Action<MockServerPlayerData, TutorialServerContext, BakedAttackThrowResponse> ReplenishQuest = delegate (MockServerPlayerData data, TutorialServerContext context, BakedAttackThrowResponse response)
    {
      response.ReturnQuests = data.CurrentQuests;
    };
    
    /// <inheritdoc/>
    protected override IBakedResponse[] GetBakedResponses()
    {
      return new IBakedResponse[10] {
        StepGenerationUtils.GenerateDiceThrowToBuildingOfType(BuildingType.Airport),
        GetSecondVisitResponse(),
        StepGenerationUtils.GenerateAttackDiceThrowToPathTile(23, preAction: DamageLandedBuilding),
        StepGenerationUtils.GenerateAttackDiceThrowToPathTile(tileIndex: 4),
        StepGenerationUtils.GenerateAttackDiceThrowToPathTile(tileIndex: 10),
        StepGenerationUtils.GenerateAttackDiceThrowToBuildingOfType(BuildingType.PiggyBank),
        new BakedPiggyBankMiniGameResponse() {
          GainedResources = TutorialConsts.PiggyBankMiniGameResult
        },
        StepGenerationUtils.GenerateAttackDiceThrowToPathTile(tileIndex: 15),
        StepGenerationUtils.GenerateAttackDiceThrow(new byte[2] { 3, 5 }),
        StepGenerationUtils.GenerateAttackDiceThrow(new byte[2] { 2, 2 }, ReplenishQuest)
      };
    }

    /// <summary>
    /// The tile distribution is chosen in the pre-action, where the context's no-cash flag can be
    /// read.
    /// </summary>
    private BakedGoToBoardResponse GetSecondVisitResponse()
    {
      BakedGoToBoardResponse response = new BakedGoToBoardResponse
      {
        TargetPlayerId = "TutorialFakeId-3",
        TargetBoard = TutorialConsts.SecondVisitBoard()
      };

      response.PreAction = delegate (MockServerPlayerData data, TutorialServerContext context)
      {
        List<RemotePathTileData> distribution = TutorialConsts.SecondVisitDistribution(context.FeatureFlagsModel.NoCash);
        response.MingleTilesDistribution = distribution;
      };

      return response;
    }
  }
}
