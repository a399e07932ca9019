/*
 * Signal carrying how the Twitter share popup was closed.
 */
using BoardKings.Twitter.Popup;
using strange.extensions.signal.impl;

namespace BoardKings.Twitter.Signals
{
	public class TwitterPopupClosedSignal : Signal<TwitterPopupCloseType> { }
}
