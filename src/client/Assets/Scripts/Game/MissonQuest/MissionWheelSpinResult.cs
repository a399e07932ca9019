/*
 * Spin result holding an integer Value and the SlotIndex of the wheel slot.
 */
namespace BoardKings.MissonQuest
{
    public struct MissionWheelSpinResult
    {
        public int Value;
        public int SlotIndex;
    }
}
