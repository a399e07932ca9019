/*
 * Serializable data for one wheel slot: its slot type, an integer value and a name.
 */
using System;

namespace BoardKings.MissonQuest
{
    [Serializable]
    public class WheelSlot
    {
        public WheelSlot()
        {
        }

        public WheelSlotType Type { get; set; }
        public int Value { get; set; }
        public string Name { get; set; }
    }
}
