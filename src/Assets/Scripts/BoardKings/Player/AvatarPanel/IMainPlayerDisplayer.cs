/*
 * Displayer that hides or shows the main player and returns its Transform.
 */
using BoardKings.Game.DisplayManager;

namespace BoardKings.Player
{
	public interface IMainPlayerDisplayer : IDisplayer
	{
		void Hide();

		void Show();

		UnityEngine.Transform GetPlayerTransform();
	}
}
