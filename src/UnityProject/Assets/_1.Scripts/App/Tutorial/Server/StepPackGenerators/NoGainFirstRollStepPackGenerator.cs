/*
 * Answers the no-gain first roll with one dice throw to path tile 1. Its pre-action sets WithGains
 * to false on the baked throw.
 */
using BoardKings.Commands.Interfaces;
using BoardKings.Game.ServerMock.Server;
using BoardKings.Tutorial.Commands;

namespace BoardKings.Tutorial.Server.StepPackGenerators
{
  public class NoGainFirstRollStepPackGenerator : BaseStepPackGenerator<TutorialNoGainFirstRollCommand>
  {
    /// <summary>
    /// Static and stateless, so every instance shares one delegate; it ignores the player data it
    /// is given.
    /// </summary>
    private static System.Action<MockServerPlayerData, BakedThorwResponse> DisableGains = delegate (MockServerPlayerData playerData, BakedThorwResponse bakedResponse)
    {
      bakedResponse.WithGains = false;
    };

    /// <inheritdoc/>
    protected override IBakedResponse[] GetBakedResponses()
    {
      return new IBakedResponse[1] {
        StepGenerationUtils.GenerateDiceThrowToPathTile(1, DisableGains)
      };
    }
  }
}
