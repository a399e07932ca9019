/*
 * Serializable timer window given by long start and end timestamps, the base of the other timer
 * records.
 */
using System;

namespace DataObjects.Timers
{
	[Serializable]
	public class SimpleTimerData
	{
		public long StartTimeStamp { get; set; }
		public long EndTimeStamp { get; set; }
	}
}
