/*
 * Scripts the first-visitor step as two dice throws, to path tiles 6 and 10. After the second
 * throw, a tutorial fake player occupies building 15, the player's score drops by the default base
 * building score, and the data is saved.
 */
using BoardKings.Commands.Interfaces;
using BoardKings.Dice.Communication;
using BoardKings.Game.ServerMock.Server;
using BoardKings.Tutorial.Commands;
using BoardKings.Building;
using BoardKings.Player;

namespace BoardKings.Tutorial.Server.StepPackGenerators
{
  public class FirstVisitorStepPackGenerator : BaseStepPackGenerator<TutorialFirstVisitorCommand>
  {
    /// <inheritdoc/>
    protected override IBakedResponse[] GetBakedResponses()
    {
      return new IBakedResponse[2] 
      {
        StepGenerationUtils.GenerateDiceThrowToPathTile(6), 
        StepGenerationUtils.GenerateDiceThrowToPathTile(10, postAction: delegate (MockServerPlayerData data, TutorialServerContext context, ServerResponseDiceThrow response)
        {
          // The occupant is the value returned by CloneAsPublicBasePlayer, not the MinglePlayer
          // object held by the tutorial model.
          BasePublicPlayer mp = context.TutorialModel.GetTutorialPlayer("TutorialFakeId-1").CloneAsPublicBasePlayer();
          data.BoardData.Buildings[15].OccupiedBy = mp;
          data.PlayerData.Score -= MockLoginSettings.GetDefaultLoginSettings().BaseBuildingScore;
          data.SavePlayerData();
        })
      };
    }
  }
}
