/*
 * Serializable timer record whose inherited Default and Free values are ints.
 */
using System;
using Economy.FreeEconomy;

namespace DataObjects.Timers
{
	[Serializable]
	public class RefillAmountTimerData : BaseTimerData<int>
	{
        
	}
}
