/*
 * Writes the dice picked on the dice panel into IAdminModel.NextThrowDiceResult as a two-byte
 * array, in the order the view's signal delivers them.
 */
using BoardKings.Admin;
using strange.extensions.mediation.impl;

namespace BoardKings.GUI.AdminPanel
{
    public class DicePanelMediator : Mediator
    {
        [Inject]
        public IAdminModel AdminModel { get; private set; }

        [Inject]
        public DicePanelView MediateDicePanelView { get; private set; }

        public override void OnRegister()
        {
            MediateDicePanelView.SetResultSignal.AddListener(OnSetResult);
        }

        private void OnSetResult(byte dieOne, byte dieTwo)
        {
            // A new array is stored on each call; arguments 3 and 5 store {3, 5}.
            AdminModel.NextThrowDiceResult = new[] { dieOne, dieTwo };
        }

        public override void OnRemove()
        {
            MediateDicePanelView.SetResultSignal.RemoveListener(OnSetResult);
        }
    }
}
