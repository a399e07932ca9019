/*
 * Serializable set of sprites and colours for the platformer UI: titles, timer colour, milestone
 * images, reward panel art and panel background colours.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BoardKings.Platformer
{
    [System.Serializable]
    public class PlatformerGeneralDefinitions
    {
        public Sprite HeadTitle;
        public Color TimerColor;
        public List<Sprite> MilestonesImageList;
        public Sprite QuestRewardImage;
        public Sprite FinalMilestoneImage;
        public Sprite RewardPanelTitle;
        public Color[] RewardPanelBGColors;
        public Color RewardPlusesColor;
        public Sprite MassiveTrailTitle;
    }
}
