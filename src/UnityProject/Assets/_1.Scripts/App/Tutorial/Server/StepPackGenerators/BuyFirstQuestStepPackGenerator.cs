/*
 * Builds one baked upgrade response for the tutorial buy-first-quest command. Its pre-action fills
 * the response's new quests with the police build quest, which is chosen by the no-cash feature
 * flag.
 */
using BoardKings.Commands.Interfaces;
using BoardKings.Game.ServerMock.Server;
using BoardKings.Tutorial.Commands;

namespace BoardKings.Tutorial.Server.StepPackGenerators
{
  public class BuyFirstQuestStepPackGenerator : BaseStepPackGenerator<TutorialBuyFirstQuestCommand>
  {
    /// <inheritdoc/>
    protected override IBakedResponse[] GetBakedResponses()
    {
      return new IBakedResponse[1]
      {
        StepGenerationUtils.GenerateBakedUpgradeResponse(null, preAction: delegate(BakedUpgradeResponse response, MockServerPlayerData data, TutorialServerContext context)
        {
          // Assigning a new list replaces whatever NewQuests held, so the response carries exactly
          // this one quest.
          response.NewQuests = new System.Collections.Generic.List<Building.BuildingUpgradeData> { TutorialConsts.PoliceBuildQuest(context.FeatureFlagsModel.NoCash) };
        })
      };
    }
  }
}
