/*
 * Startup step that resumes a layout mini-game operation from the last login response. It runs
 * only when the layout game service is active and the response holds both layout game data and an
 * operation. It then stays retained until the operation done signal fires; otherwise it finishes
 * immediately.
 */
using BoardKings.Game.Session;
using BoardKings.LayoutGame.Signals;
using BoardKings.LayoutGame;
using strange.extensions.command.impl;

namespace BoardKings.Game.StartupSequence.Commands
{
    public class StartPendingLayoutGameCommand : Command
    {
        [Inject]
        public ILayoutGameService LayoutGameService { get; private set; }
        
        [Inject]
        public ISessionModel SessionModel { get; private set; }
        
        [Inject]
        public LayoutGameOperationDoneSignal LayoutGameOperationDoneSignal { get; private set; }
        
        public override void Execute()
        {
            var response = SessionModel.LastLoginResponse;
            
            if (LayoutGameService.IsActive && response.Board.LayoutGameData != null && response.LayoutGameOperation != null)
            {
                Retain();
                LayoutGameOperationDoneSignal.AddOnce(Release);

                LayoutGameService.StartLayoutGameOperation(response.LayoutGameOperation, response.NumberOfCompletedMiniGames);
            }
        }
    }
}
