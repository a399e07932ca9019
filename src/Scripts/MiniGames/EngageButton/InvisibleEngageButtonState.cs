/*
 * Engage button state that hides the button on enter and makes it visible again on exit, holding
 * the view only between the two.
 */
using BoardKings.EngageButton;

namespace BoardKings.MiniGames.EngageButton
{
	public class InvisibleEngageButtonState : IEngageButtonState
	{
		private EngageButtonView _view;
		
		public void OnEnter(IEngageButton engageButton, EngageButtonView engageButtonView, IEngageButtonState previousState)
		{
			_view = engageButtonView;

			_view.IsVisible = false;
			engageButtonView.SetVisualState(EngageButtonVisualType.Hidden);
		}

		public void OnExit(IEngageButtonState nextState)
		{
			// Relies on OnEnter having stored the view.
			_view.IsVisible = true;
			_view = null;
		}

		public void OnUpdate() { }
	}
}
