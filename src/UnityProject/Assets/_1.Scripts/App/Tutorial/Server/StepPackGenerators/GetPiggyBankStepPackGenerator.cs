/*
 * Answers the piggy-bank command with a dice throw to path tile 0. Its post-action adds the town
 * hall expansion quest, raises the first piggy bank building to level 1, saves, and reports the
 * full quest list in the response.
 */
using BoardKings.Commands.Interfaces;
using BoardKings.Dice.Communication;
using BoardKings.Game.ServerMock.Server;
using BoardKings.Tutorial.Commands;
using BoardKings.Mingleboard.Data;
using BoardKings.Building;

namespace BoardKings.Tutorial.Server.StepPackGenerators
{
  public class GetPiggyBankStepPackGenerator : BaseStepPackGenerator<TutorialGetPiggyBankCommand>
  {
    /// <inheritdoc/>
    protected override IBakedResponse[] GetBakedResponses()
    {
      return new IBakedResponse[1] {
        StepGenerationUtils.GenerateDiceThrowToPathTile(0, postAction: delegate(MockServerPlayerData data, TutorialServerContext context, ServerResponseDiceThrow throwResponse)  {
          var quest = TutorialConsts.TownHallExpansionQuest(context.FeatureFlagsModel.NoCash);
          data.CurrentQuests.Add(quest);

          foreach (BuildingData buildingData in data.BoardData.Buildings)
          {
            if (buildingData.Type == BuildingType.PiggyBank)
            {
              buildingData.Level = 1;
              // The break stops after the first match, so any further piggy bank buildings keep
              // their level.
              break;
            }
          }

          data.SavePlayerData();
          throwResponse.FullQuests = data.CurrentQuests;
        })
      };
    }
  }
}
