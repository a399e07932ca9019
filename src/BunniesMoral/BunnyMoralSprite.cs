/*
 * Serializable pair that maps a population moral type to the bunny emotion sprite shown for it.
 */
using BoardKings.PopulationMoral;
using UnityEngine;

namespace BoardKings.GUI
{
    [System.Serializable]
    public class BunnyMoralSprite
    {
        public PopulationMoralType MoralType;
        public Sprite BunnyEmotion;
    }
}
