/*
 * Signals announcing the live-news banner's show and hide stages, each without arguments.
 */
using strange.extensions.signal.impl;

namespace BoardKings.GUI.LiveNewsPanel.Signals {
	public class LiveNewsDidHideSignal : Signal { }
	public class LiveNewsWillHideSignal : Signal { }
	public class LiveNewsWillShowSignal : Signal { }
}
