/*
 * Lets the player choose from the injected theme-selection bytes on a borrowed steal displayer,
 * then records the choice in StealContext. Execute retains the command, borrows the displayer and
 * waits on the selection promise. OnSelected stores the index, returns the displayer and releases
 * the command. Fail returns the displayer only when one was borrowed.
 */
using BoardKings.GUI.Steal;
using BoardKings.Game.DisplayManager;
using BoardKings.Player;
using BoardKings.Steal.Context;
using strange.extensions.command.impl;
using strange.extensions.promise.api;

namespace BoardKings.Steal.Commands
{
    public class ShowStealSelectionCommand : Command, IDisplayBorrower
    {
        [Inject]
        public IPlayerModel PlayerModel { get; private set; }

        [Inject]
        public byte[] ParamThemeSelections { get; private set; }

        [Inject]
        public StealContext StealContext { get; private set; }
        
        [Inject]
        public IDisplayManager DisplayManager { get; private set; }
        
        private IStealDisplayer _stealDisplay;
        
        public override void Execute()
        {
            Retain();
            
            _stealDisplay = DisplayManager.BorrowDisplayer<IStealDisplayer>(this);

            if (_stealDisplay == null)
            {
                Fail();
                return;
            }
            
            IPromise<int> showSelectionPromise = _stealDisplay.StartSelection(ParamThemeSelections);
 
            showSelectionPromise.Then(OnSelected);
        }

        private void OnSelected(int selectedIndex)
        {
            // The int is narrowed to byte without a check, so an index of 300 would be stored as
            // 44.
            StealContext.SelectedIndex = (byte) selectedIndex;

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
