/*
 * Answers the show-first-quest command with two dice throws, landing first on path tile 3 and then
 * on tile 9.
 */
using BoardKings.Commands.Interfaces;
using BoardKings.Dice.Communication;
using BoardKings.Tutorial.Commands;

namespace BoardKings.Tutorial.Server.StepPackGenerators
{
  public class ShowFirstQuestStepPackGenerator : BaseStepPackGenerator<TutorialShowFirstQuest>
  {
    protected override IBakedResponse[] GetBakedResponses()
    {
      return new IBakedResponse[2] {
        StepGenerationUtils.GenerateDiceThrowToPathTile(3),
        StepGenerationUtils.GenerateDiceThrowToPathTile(9)
      };
    }
  }
}
