/*
 * Answers the generate-cop command with one dice throw to path tile 4. Its post-action forces the
 * cop onto tile 9.
 */
using BoardKings.Commands.Interfaces;
using BoardKings.Dice.Communication;
using BoardKings.Game.ServerMock.Server;
using BoardKings.Tutorial.Commands;

namespace BoardKings.Tutorial.Server.StepPackGenerators
{
  public class GenerateCopStepPackGenerator : BaseStepPackGenerator<TutorialGenerateCopCommand>
  {
    private static System.Action<MockServerPlayerData, TutorialServerContext, ServerResponseDiceThrow> CheckHasCop = delegate (MockServerPlayerData data, TutorialServerContext context, ServerResponseDiceThrow response)
    {
      // Any cop placed by the throw is removed first so it does not stay on the board next to the
      // forced one. For example, NewCopPosition 4 clears tile 4, then tile 9 is set and reported.
      if (response.NewCopPosition != null)
      {
        data.BoardData.Tiles[response.NewCopPosition.Value].HasCop = false;
      }
      data.BoardData.Tiles[9].HasCop = true;
      response.NewCopPosition = 9;

      data.SavePlayerData();
    };
    
    /// <inheritdoc/>
    protected override IBakedResponse[] GetBakedResponses()
    {
      return new IBakedResponse[1] {
        StepGenerationUtils.GenerateDiceThrowToPathTile(4, postAction: CheckHasCop)
      };
    }
  }
}
