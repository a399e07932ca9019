/*
 * Scripts the second-visitor step as two responses. A throw to path tile 6 runs a post-action that
 * damages building 15, adds the fake fix-building quest, sets the jail fine, lowers the score by
 * the default base building score and clears the cop from tile 9. An upgrade response for building
 * 15 then follows, built from the current quests.
 */
using BoardKings.Building;
using BoardKings.Commands.Interfaces;
using BoardKings.Dice.Communication;
using BoardKings.Economy;
using BoardKings.Game.ServerMock.Server;
using BoardKings.Tutorial.Commands;

namespace BoardKings.Tutorial.Server.StepPackGenerators
{
  public class SecondVisitorStepPackGenerator : BaseStepPackGenerator<TutorialSecondVisitorCommand>
  {
    private static System.Action<MockServerPlayerData, TutorialServerContext, ServerResponseDiceThrow> PrepareFine = delegate (MockServerPlayerData data, TutorialServerContext context, ServerResponseDiceThrow response)
    {
      var upgrade = TutorialConsts.FakeFixBuildingUpgrade(context.FeatureFlagsModel.NoCash);

      data.BoardData.Buildings[15].IsDamaged = true;

      // The fix quest is added here so that the following current-quests upgrade response for
      // building 15 can include it.
      data.CurrentQuests.Add(upgrade);

      BKResource fine = TutorialConsts.GetSecondVisitorJailFine(context.FeatureFlagsModel.NoCash);
      data.PlayerData.JailFinesReceived = fine;
      data.PlayerData.Score -= MockLoginSettings.GetDefaultLoginSettings().BaseBuildingScore;

      // Clears the cop that the generate-cop step forced onto tile 9.
      data.BoardData.Tiles[9].HasCop = false;

      data.SavePlayerData();
    };

    /// <inheritdoc/>
    protected override IBakedResponse[] GetBakedResponses()
    {
      return new IBakedResponse[2] {
        StepGenerationUtils.GenerateDiceThrowToPathTile(6, postAction: PrepareFine),
        StepGenerationUtils.GenerateCurrentQuestsUpgradeResponse(15)
      };
    }
  }
}
