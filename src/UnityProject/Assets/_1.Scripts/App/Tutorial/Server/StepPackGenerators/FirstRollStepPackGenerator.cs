/*
 * Answers the tutorial first-roll command with a single baked dice throw that lands on path tile
 * 15.
 */
using BoardKings.Commands.Interfaces;
using BoardKings.Tutorial.Commands;

namespace BoardKings.Tutorial.Server.StepPackGenerators
{
  public class FirstRollStepPackGenerator : BaseStepPackGenerator<TutorialFirstRollCommand>
  {
    /// <inheritdoc/>
    protected override IBakedResponse[] GetBakedResponses()
    {
      return new IBakedResponse[1] 
      {
        StepGenerationUtils.GenerateDiceThrowToPathTile(15)
      };
    }
  }
}
