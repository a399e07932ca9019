/*
 * Carries the payload of MissionQuestGainedEnergySignal: an energy delta, an Energy value and an
 * optional Vector3 location, which stays null when no location is set.
 */
using System;
using UnityEngine;

namespace BoardKings.MissonQuest.Signals
{
    public class MissionQuestEnergyEarnedSignalContext
    {
        public MissionQuestEnergyEarnedSignalContext() { }

        public int EnergyDelta { get; set; }
        public int Energy { get; set; }
        public Nullable<Vector3> EventLocation { get; set; }
    }
}
