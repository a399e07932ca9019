/*
 * Adapts a DebugConsoleCanvas to IDebugConsoleDisplayer so callers can toggle the console without
 * holding the canvas.
 */
using BoardKings.Game.DisplayManager;
using BoardKings.Utils;
using BoardKings.Utils.DebugConsole;

namespace BoardKings.GUI.AdminPanel
{
	public class DebugConsoleWrapper : IDebugConsoleDisplayer
	{
		private readonly DebugConsoleCanvas _wrappedConsole;

		public DebugConsoleWrapper(DebugConsoleCanvas target)
		{
			this._wrappedConsole = target;
		}

		public void ToggleVisibility()
		{
			// Unity's overloaded equality makes this true for a destroyed canvas as well as a null
			// one, and toggling then does nothing.
			if (this._wrappedConsole == null) { return; }

			this._wrappedConsole.gameObject.SafeSetActive(!this._wrappedConsole.gameObject.activeSelf);
		}
	}
}
