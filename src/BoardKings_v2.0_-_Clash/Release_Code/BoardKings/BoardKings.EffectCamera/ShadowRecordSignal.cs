/*
 * Declares a StrangeIoC signal type whose dispatches carry a bool and a float.
 */
using strange.extensions.signal.impl;

namespace BoardKings.EffectCamera
{
    public class ShadowRecordSignal : Signal<bool, float>
	{
		public ShadowRecordSignal()
		{
		}
	}
}
