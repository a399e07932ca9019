/*
 * Maps integer event trigger codes, as carried by tournament actions, to board event types and
 * back. Both directions use one static table of sixteen codes, from 0 to 15.
 */
using System.Collections.Generic;

namespace BoardKings.Types
{
	using System.Collections.Generic;

    public class TournamentEventGroup
	{
		public static BKEventType GetEventType(int eventTrigger)
		{
			BKEventType eventType;
			// Codes missing from the table, such as 16 or -1, fall back to Immediate, the same as
			// code 0.
			if (!_tournamentEventsDicionary.TryGetValue(eventTrigger, out eventType))
			{
				eventType = BKEventType.Immediate;
			}
			return eventType;
		}

        public static int GetEventTrigger(BKEventType eventType)
        {
            // Linear search of the table. A type not in it returns 0, which is also Immediate's
            // code. Each type appears only once, so table order does not affect the result.
            foreach (KeyValuePair<int, BKEventType> pair in _tournamentEventsDicionary)
            {
                if (pair.Value == eventType)
                {
                    return pair.Key;
                }
            }

            return 0;
        }

		private static Dictionary<int, BKEventType> _tournamentEventsDicionary = new Dictionary<int, BKEventType>
		{
			{0, BKEventType.Immediate},
			{1, BKEventType.Landed},
			{2, BKEventType.DieHitGround},
			{3, BKEventType.CameraReset},
			{4, BKEventType.BuildingDamaged},
			{5, BKEventType.BuildingOccupied},
			{6, BKEventType.BuildingDestroyed},
			{7, BKEventType.BuildingLiberated},
			{8, BKEventType.PiggyBroken},
			{9, BKEventType.ExitStealPanel},
			{10, BKEventType.ExitTownhallUpgrade},
			{11, BKEventType.BoardUnboxed},
			{12, BKEventType.ExitSidePanel},
			{13, BKEventType.ExitVM},
			{14, BKEventType.TrainArrived},
			{15, BKEventType.BuildingUpgraded}
		};
	}
}
