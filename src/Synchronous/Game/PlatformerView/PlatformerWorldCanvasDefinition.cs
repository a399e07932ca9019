/*
 * Serializable settings for floating indications: one text colour and logo entry per reward type,
 * plus a separate entry for damage.
 */
using System;
using BoardKings.MissonQuest;
using UnityEngine;

namespace BoardKings.Platformer
{
    [Serializable]
    
    public class PlatformerWorldCanvasDefinition
    {
        public IndicationSetting[] IndicationSettings;

        public IndicationSetting DamageIndicationSettings;

        /// <summary>
        /// PlatformerResourceIndication.SetSettings applies TextColor and LogoSprite, and a null
        /// LogoSprite hides the logo there.
        /// </summary>
        [Serializable]
        public class IndicationSetting
        {
            public MissionRewardType RewardType;
            public Color TextColor;
            public Sprite LogoSprite;
        }
    }
}
