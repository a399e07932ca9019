/*
 * Answers the tutorial collect-jail-fine command with one baked collect-jail-fine response built
 * with default property values.
 */
using BoardKings.Commands.Interfaces;
using BoardKings.Tutorial.Commands;

namespace BoardKings.Tutorial.Server.StepPackGenerators
{
  public class CollectJailFineStepPackGenerator : BaseStepPackGenerator<TutorialCollectJailFineCommand>
  {
    /// <inheritdoc/>
    protected override IBakedResponse[] GetBakedResponses()
    {
      return new IBakedResponse[1] {
        new BakedCollectJailFineResponse()
      };
    }
  }
}
