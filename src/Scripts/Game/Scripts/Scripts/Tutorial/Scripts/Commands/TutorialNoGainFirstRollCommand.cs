/*
 * Tutorial step that shows the main button and holds the command until the player finishes one
 * move; skipping only shows the button.
 */
namespace BoardKings.Tutorial.Commands
{
    public class TutorialNoGainFirstRollCommand : BaseWaitForThrowsTutorialCommand
    {
        protected override void InternalExecute()
        {
            Retain();
            StartStep();
            WaitForMoves(1, Release, true);
        }

        private void StartStep()
        {
            ChangeMainButtonVisibility(true);
        }

        protected override void SkipStep()
        {
            StartStep();
        }
    }
}
