/*
 * Answers the tutorial get-card command with one dice throw to a Card building that grants the
 * tutorial energy card data.
 */
using BoardKings.Building;
using BoardKings.Commands.Interfaces;
using BoardKings.Tutorial.Commands;

namespace BoardKings.Tutorial.Server.StepPackGenerators
{
  public class GetRollsCardStepPackGenerator : BaseStepPackGenerator<TutorialGetCardCommand>
  {
    /// <inheritdoc/>
    protected override IBakedResponse[] GetBakedResponses()
    {
      return new IBakedResponse[1] 
      {
        StepGenerationUtils.GenerateDiceThrowToBuildingOfType(BuildingType.Card, receivedCard: TutorialConsts.EnergyCardData)
      };
    }
  }
}
