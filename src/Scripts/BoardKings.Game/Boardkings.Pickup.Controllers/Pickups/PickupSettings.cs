/*
 * Serializable per-item settings; the pickup controller picks the entry whose PickupType matches,
 * then uses its prefab, rotation, scale and shadow values.
 */
using BoardKings.Economy;
using UnityEngine;

namespace BoardKings.Pickup
{
    [System.Serializable]
    public class PickupSettings
    {
        public Vector3 Rotation;
        public Vector3 Scale;
        public GameObject Prefab;
        public PurchaseItemType PickupType;
        public Vector3 ShadowSize;
        public bool ShowShadow;
    }
}
