/*
 * StrangeIoC signal with no parameters, so listeners receive no payload.
 */
using strange.extensions.signal.impl;

namespace BoardKings.Analytics.Signals
{
	public class ReportAnalyticsFacebookConnectedSignal : Signal
	{
		
	}
}
