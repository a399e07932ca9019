/*
 * Serializable inspector settings for the wheel: background and outline colours, colour choices
 * for normal and boss slices, slice visual setups and the slice prefab.
 */
using System;
using UnityEngine;

namespace BoardKings.Platformer
{
    [Serializable]
    public class PlatformerWheelDefinitions
    {
        public Color WheelBackgroundColor;
        /// <summary>
        /// A byte, so the value can only be 0 to 255.
        /// </summary>
        public byte WheelSlotNumber;
        public Color[] NormalColorOptions;
        public Color[] BossColorOptions;
        public Color GoldOutlineColor;

        public GUI.MissionQuest.WheelSlice.WheelSliceVisualConfiguration[] VisualConfiguration;
        
        public GameObject SlicePrefab;
    }
}
