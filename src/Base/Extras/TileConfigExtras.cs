using UnityEngine;

namespace BoardKings.Layouts.Extras
{
    // The prefabs of the texts that steal and gacha tiles carry
    [System.Serializable]
    public class TileConfigExtras
    {
        public GameObject TextFabSteal;
        public GameObject TextFabGacha;
    }
}
