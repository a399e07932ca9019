/*
 * Serializable start and end rotations stored as Vector3, so Unity can show fields of this type in
 * the inspector.
 */
using UnityEngine;

namespace BoardKings.Pickup
{
    [System.Serializable]
    public struct PickupRotations
    {
        public Vector3 StartingRotation;
        public Vector3 EndRotation;
    }
}
