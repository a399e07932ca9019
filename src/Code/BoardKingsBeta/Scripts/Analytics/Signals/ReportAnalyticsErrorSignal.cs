/*
 * StrangeIoC signal that carries one BKAnalyticsEventError to its listeners.
 */
using BoardKings.Analytics.Events;
using strange.extensions.signal.impl;

namespace BoardKings.Analytics.Signals
{
	public class ReportAnalyticsErrorSignal : Signal<BKAnalyticsEventError>
	{
		
	}
}
