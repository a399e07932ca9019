/*
 * Holds the slots of a mission wheel, looks slots up by index and compares wheel configurations.
 */
using System;

namespace BoardKings.MissonQuest
{
    [Serializable]
    public class MissionWheelConfig : IEquatable<MissionWheelConfig>
    {
        public WheelSlot[] WheelSlots { get; set; }

        public WheelSlot GetSlotForIndex(int index)
        {
            // An index at or past the slot count returns null.
            if (index >= WheelSlots.Length)
            {
                return null;
            }

            return WheelSlots[index];
        }

        public bool IsRegular
        {
            get
            {
                WheelSlot slot = GetSlotForIndex(0);
                // Only the first slot decides; an empty wheel counts as regular.
                return slot == null || slot.Type == WheelSlotType.Regular;
            }
        }

        public bool Equals(MissionWheelConfig other)
        {
            if (ReferenceEquals(null, other))
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // object.Equals on two arrays compares references, so two configurations are equal
            // only when they share the same slot array or both have none. GetHashCode follows the
            // same array identity.
            return Equals(WheelSlots, other.WheelSlots);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            if (obj.GetType() != GetType())
            {
                return false;
            }

            return Equals((MissionWheelConfig) obj);
        }

        public override int GetHashCode()
        {
            return WheelSlots != null ? WheelSlots.GetHashCode() : 0;
        }
    }
}
