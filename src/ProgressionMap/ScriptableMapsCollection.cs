/*
 * Asset that lists map bundles, creatable from the Scriptables menu.
 */
using UnityEngine;

namespace BoardKings.ProgressionMap
{
    [CreateAssetMenu(menuName = "Scriptables/Map Bundle Collection")]
    public class ScriptableMapsCollection : ScriptableObject
    {
        public ProgressionMapBundle[] Bundles;
    }
}
