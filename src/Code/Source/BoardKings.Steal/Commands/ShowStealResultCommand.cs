/*
 * Plays the steal result on a borrowed steal displayer, using the server response stored in
 * StealContext. The command is retained until the display promise resolves. Execute checks the
 * response, borrows the displayer and chains OnFinishedShowing, which hides and returns the
 * displayer before releasing the command. Fail returns the displayer first, but only if one was
 * borrowed.
 */
using BoardKings.Game.DisplayManager;
using BoardKings.Player;
using BoardKings.Steal.Context;
using BoardKings.GUI.Steal;
using BoardKings.Steal.Communication;
using BoardKings.Steal.Signals;
using strange.extensions.command.impl;
using strange.extensions.promise.api;

namespace BoardKings.Steal.Commands
{
    public class ShowStealResultCommand : Command, IDisplayBorrower
    {
        [Inject]
        public IDisplayManager DisplayManager { get; private set; }

        [Inject]
        public StealContext StealContext { get; private set; }
        
        private IStealDisplayer _stealDisplay;

        public override void Execute()
        {
            // Retain keeps the command alive after Execute returns, so this flow must end in
            // either Release or Fail.
            Retain();
            
            ServerResponseSteal stealResponse = StealContext.ServerResponseSteal;
            
            // ShowResult reads both indexes through .Value, so a response missing either one fails
            // here before any displayer is borrowed.
            if (stealResponse == null || !stealResponse.SelectedSkinIndex.HasValue || !stealResponse.KingPlayerIndex.HasValue)
            {
                Fail();
                return;
            }

            _stealDisplay = DisplayManager.BorrowDisplayer<IStealDisplayer>(this);

            // When the result is null, _stealDisplay stays null, so the Fail override has nothing
            // to return.
            if (_stealDisplay == null)
            {
                Fail();
                return;
            }

            IPromise showResultFlow = _stealDisplay.ShowResult(stealResponse.VictimsPlayers, stealResponse.SelectedSkinIndex.Value, stealResponse.KingPlayerIndex.Value, stealResponse.GainedResources);

            showResultFlow.Then(OnFinishedShowing);
        }

        private void OnFinishedShowing()
        {
            _stealDisplay.Hide();

            DisplayManager.ReturnDisplayer(_stealDisplay, this);

            Release();
        }
        
        public override void Fail()
        {
            if (_stealDisplay != null)
            {
                DisplayManager.ReturnDisplayer(_stealDisplay, this);
            }
            
            base.Fail();
        }
    }
}
