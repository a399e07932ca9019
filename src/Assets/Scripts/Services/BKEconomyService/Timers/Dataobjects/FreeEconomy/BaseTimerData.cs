/*
 * Generic extended timer record that adds public Default and Free values of type T.
 */
using System;

namespace Economy.FreeEconomy
{
	[Serializable]
	public abstract class BaseTimerData<T> : DataObjects.Timers.ExtendedTimerData
	{
		public T Default;
		public T Free;
	}
}
