/*
 * Engage-button state that makes the button non-interactive on entry and holds the view only
 * between OnEnter and OnExit. It does nothing per frame.
 */
using BoardKings.EngageButton;

namespace BoardKings.Cards
{
	public class CardsEngageButtonState : BaseEngageButtonState
	{
		private EngageButtonView _engageButtonView;

		public override void OnEnter(IEngageButton engageButton, EngageButtonView engageButtonView, IEngageButtonState previousState)
		{
			_engageButtonView = engageButtonView;
			_engageButtonView.IsInteractable = false;
		}

		public override void OnExit(IEngageButtonState nextState)
		{
			_engageButtonView.IsInteractable = false;
			_engageButtonView = null;
		}

		public override void OnUpdate()
		{
		}
	}
}
