/*
 * Makes the view non-interactable on enter and interactable again on exit. The view is held only
 * between those calls, so OnExit requires a prior OnEnter.
 */
namespace BoardKings.EngageButton
{
    public class DisabledEngageButtonState : IEngageButtonState
    {
        private EngageButtonView _view;

        public void OnEnter(IEngageButton engageButton, EngageButtonView engageButtonView, IEngageButtonState previousState)
        {
            _view = engageButtonView;
            _view.IsInteractable = false;
        }

        public void OnExit(IEngageButtonState nextState)
        {
            _view.IsInteractable = true;
            _view = null;
        }

        public void OnUpdate() { }
    }
}
