/*
 * A displayer whose popups can be switched off and on one type at a time or all together, and
 * which reports, by event and by promise, when its popup queue empties.
 */
using System;
using BoardKings.Game.DisplayManager;
using RSG;

namespace BoardKings.GUI.Popup
{
	public interface IPopupManagerDisplayer : IDisplayer
	{
		event Action PopupQueueEmptiedAction;

		IPromise PopupQueueEmptied { get; }

		void DisablePopup(PopupType popup);

		void EnablePopup(PopupType popup);

		void DisableAll();

		void EnableAll();
	}
}
