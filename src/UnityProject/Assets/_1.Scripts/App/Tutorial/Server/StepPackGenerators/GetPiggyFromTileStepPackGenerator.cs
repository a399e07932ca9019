/*
 * Gives a different piggy-bank step: a dice throw to path tile 8 with WithGains set to false.
 * After the throw, the first piggy bank building goes to level 1 and the piggy bank land bonus is
 * added to the player's resources directly.
 */
using BoardKings.Commands.Interfaces;
using BoardKings.Dice.Communication;
using BoardKings.Game.ServerMock.Server;
using BoardKings.Tutorial.Commands;
using BoardKings.Mingleboard.Data;
using BoardKings.Building;

namespace BoardKings.Tutorial.Server.StepPackGenerators
{
  public class GetPiggyFromTileStepPackGenerator : BaseStepPackGenerator<TutorialGetPiggyBankCommand>
  {
    /// <inheritdoc/>
    protected override IBakedResponse[] GetBakedResponses()
    {
      return new IBakedResponse[1] {
        StepGenerationUtils.GenerateDiceThrowToPathTile(8, preAction: delegate(MockServerPlayerData data, BakedThorwResponse response) {
          response.WithGains = false;
        }, postAction: delegate (MockServerPlayerData data, TutorialServerContext context, ServerResponseDiceThrow throwResponse)
        {
          foreach (BuildingData buildingData in data.BoardData.Buildings)
          {
            if (buildingData.Type == BuildingType.PiggyBank)
            {
              buildingData.Level = 1;
              // Only the first piggy bank found is raised; the loop stops there.
              break;
            }
          }

          // The bonus always comes from the no-cash login settings, whatever the feature flag
          // says.
          var resource = MockLoginSettings.GetNoCashLoginSettings().LandBonuses.PiggyBank;
          throwResponse.LandedTileBonus = resource;
          data.PlayerData.Resources += resource;
          // The response reports the resources after the bonus has been added, and the data is
          // saved afterwards.
          throwResponse.CurrentResources = data.PlayerData.Resources;

          data.SavePlayerData();
        })
      };
    }
  }
}
