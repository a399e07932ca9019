/*
 * A displayer that shows a text message with a given alignment and duration, and returns a
 * promise.
 */
using BoardKings.Game.DisplayManager;
using strange.extensions.promise.api;
using UnityEngine;

namespace BoardKings.GUI.TutorialPanel
{
	public interface ITutorialDisplayer : IDisplayer
	{
		IPromise ShowMessage(string text, TextAnchor alignment, float showTimeSecs);
	}
}
