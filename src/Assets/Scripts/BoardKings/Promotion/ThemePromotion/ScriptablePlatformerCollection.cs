/*
 * Asset created from the editor menu that holds an array of platformer bundles.
 */
using UnityEngine;

namespace BoardKings.Platformer
{
    [CreateAssetMenu(menuName = "Scriptables/Platformer Bundle Collection")]
    public class ScriptablePlatformerCollection : ScriptableObject
    {
        public PlatformerBundle[] Bundles;
    }
}
