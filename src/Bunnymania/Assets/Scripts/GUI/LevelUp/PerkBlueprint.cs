/*
 * Serializable pair of a root object and a perk icon image.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.LevelUp
{
    [System.Serializable]
    public class PerkBlueprint
    {
        public GameObject Blueprint;
        public Image PerkImage;
    }
}
