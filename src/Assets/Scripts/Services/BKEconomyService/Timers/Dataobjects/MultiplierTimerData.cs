/*
 * Serializable timer record whose inherited Default and Free values are lists of MultiplierSetting
 * entries.
 */
using System;
using System.Collections.Generic;
using BoardKings.Multipliers;
using Economy.FreeEconomy;
using UnityEngine.Serialization;

namespace DataObjects.Timers
{
	[Serializable]
	public class MultiplierTimerData : BaseTimerData<List<MultiplierSetting>>
	{
		
	}
}
