/*
 * Serializable tuning values for a mini game: target and UI data, damage display settings, three
 * rewards, tile activators, texts with their sizes, and colours. MiniGameManager grants a final
 * reward only when Reward is not zero.
 */
using System;
using BoardKings.Economy;
using UnityEngine;

namespace MiniGames
{
    [Serializable]
    public class MiniGameDataValues
    {
        public MiniGameTargetData TargetData;
        public MiniGameUiData UiData;
        public float DamageIndicationScale = 2.6f;
        public BKResource Reward;
        public BKResource RewardLow;
        public BKResource RewardHigh;
        public TilesActivatorsData ActivatorsData;
        public string IntroText;
        public string RefreshText;
        public string RefreshedText;
        public int RefreshTextSize;
        public int RefreshedTextSize;
        public float DamageShowDelay;
        public Color DamageIndicationColor;
        
        [Space(10)] [Header("Set up ui data")] 
        public Color BackgroundColor;
        public Color TargetIconColor;
        public Color ProgressColor;
        
    }
}
