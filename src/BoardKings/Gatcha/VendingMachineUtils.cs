/*
 * Converts between a flat index and an (x, y, z) slot, with x varying fastest, in a grid sized by
 * matrixDimensions.
 */
using UnityEngine;

namespace BoardKings.Gatcha
{
    public static class VendingMachineUtils
    {
        public static Vector3 IndexToSlot(int index, Vector2 matrixDimensions)
        {
            // Example with a 3x2 grid: index 7 gives x=7%3=1, y=(7/3)%2=0, z=7/6=1, and
            // SlotToIndex gives back 1+0*3+1*6=7.
            int x = index % (int)matrixDimensions.x;
            int y = index / (int)matrixDimensions.x % (int)matrixDimensions.y;
            int z = index / ((int)matrixDimensions.x * (int)matrixDimensions.y);

            return new Vector3(x, y, z);
        }

        public static int SlotToIndex(Vector3 slot, Vector2 matrixDimensions)
        {
            return (int)(slot.x + slot.y * matrixDimensions.x + slot.z * matrixDimensions.x * matrixDimensions.y);
        }
    }
}
