/*
 * Scripts the steal step: a throw to path tile 0, then a throw to a CarrotKing building, then a
 * steal. The steal always wins, names two other fake victims, makes "TutorialFakeId-1" the next
 * carrot king and takes the tutorial steal resources.
 */
using BoardKings.Building;
using BoardKings.Commands.Interfaces;
using BoardKings.Economy;
using BoardKings.Tutorial.Commands;

namespace BoardKings.Tutorial.Server.StepPackGenerators
{
  public class StealStepPackGenerator : BaseStepPackGenerator<TutorialStealCommand>
  {
    /// <inheritdoc/>
    protected override IBakedResponse[] GetBakedResponses()
    {
      return new IBakedResponse[3] {
        StepGenerationUtils.GenerateDiceThrowToPathTile(0),
        StepGenerationUtils.GenerateDiceThrowToBuildingOfType(BuildingType.CarrotKing),
        new BakedStealResponse
        {
          PreGeneratedOtherVictimIds = new string[2] { "TutorialFakeId-5", "TutorialFakeId-6" },
          NextCarrotKingId = "TutorialFakeId-1",
          ShouldWin = true,
          StolenResources = TutorialConsts.StealResources
        }
      };
    }
  }
}
