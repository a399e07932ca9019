/*
 * Serializable extended timer record holding four mission wheel configurations, a free and a
 * default one each for the boss and path wheels.
 */
using System;
using BoardKings.MissonQuest;

namespace DataObjects.Timers
{
	[Serializable]
	public class MissionsTimerData : ExtendedTimerData
	{
		public MissionWheelConfig FreeBossWheel { get; set; }

		public MissionWheelConfig FreePathWheel { get; set; }

		public MissionWheelConfig DefaultBossWheel { get; set; }

		public MissionWheelConfig DefaultPathWheel { get; set; }
	}
}
