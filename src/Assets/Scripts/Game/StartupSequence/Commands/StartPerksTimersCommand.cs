/*
 * Startup step that starts the perks timers service, except while the tutorial is in progress,
 * when it does nothing and the timers stay unstarted.
 */
using BoardKings.Services;
using BoardKings.Tutorial;

namespace BoardKings.Game.StartupSequence.Commands
{
    public class StartPerksTimersCommand : BaseStartupCommand
    {
        [Inject]
        public IPerksTimersService PerksTimersService { get; private set; }

        [Inject]
        public ITutorialModel TutorialModel { get; private set; }

        protected override void InternalExecute(bool forceFail)
        {
            if (TutorialModel.IsTutorialInProgress)
            {
                return;
            }
            
            PerksTimersService.StartService();
        }
    }
}
