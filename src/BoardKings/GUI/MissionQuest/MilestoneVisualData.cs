/*
 * Holds one milestone marker's sprite, board tile, horizontal offset and final-marker flag, all
 * settable after construction.
 */
namespace BoardKings.GUI.MissionQuest
{
    using System;
    using UnityEngine;

    [Serializable]
    public class MilestoneVisualData
    {
        /// <summary>
        /// offsetX defaults to 0, and isEnd is stored as IsFinal.
        /// </summary>
        public MilestoneVisualData(Sprite milestoneImage, int tileLocation, float offsetX = 0, bool isEnd = false)
        {
            MilestoneImage = milestoneImage;
            TileLocation = tileLocation;
            OffsetX = offsetX;
            IsFinal = isEnd;
        }

        public Sprite MilestoneImage { get; set; }
        public int TileLocation { get; set; }
        public float OffsetX { get; set; }
        public bool IsFinal { get; set; }
    }
}
