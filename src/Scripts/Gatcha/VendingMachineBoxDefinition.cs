/*
 * Pairs a box's gatcha data with its GameObject; the metadata component holds an extra rotation
 * offset serialized on each prefab.
 */
using UnityEngine;

namespace BoardKings.Gatcha
{
    public class VendingMachineBoxDefinition
    {
        public VendingMachineBoxDefinition()
        {
        }

        public BaseGatchaData GatchaData { get; set; }
        public GameObject BoxObject { get; set; }
    }

    public class VendingMachineBoxPrefabMetadata : MonoBehaviour
    {
        public Vector3 AdditionalRotationOffset;
    }
}
