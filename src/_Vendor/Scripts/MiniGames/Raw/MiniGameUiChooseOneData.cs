/*
 * Serializable setup for a choose-one UI: a box prefab, spawn positions, shuffle options with an
 * animator and a count, flight settings and fold flags.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MiniGames
{
    [Serializable]
    public class MiniGameUiChooseOneData
    {
        
        public ChooseOneBoxData BodyPrefab;
        public List<ChooseOnePos> InitPoints = new List<ChooseOnePos>();
        public bool IsShuffle;
        public Animator ShuffleAnim;
        public MiniGameFlyData FlyData;
        public bool IsFold;
        public bool IsFoldScenario;
        public int shuffleCount;
    }

    [Serializable]
    public class ChooseOnePos
    {
        public Transform Pos;
    }
}
