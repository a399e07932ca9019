/*
 * Serializable timer window that also carries a list of further start/end timer records.
 */
using System;
using System.Collections.Generic;

namespace DataObjects.Timers
{
	[Serializable]
	public class ExtendedTimerData : SimpleTimerData
	{
		public List<SimpleTimerData> AllTimers { get; set; }
	}
}
