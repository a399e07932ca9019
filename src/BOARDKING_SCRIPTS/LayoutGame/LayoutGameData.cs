/*
 * Serializable layout game state, with request and response shapes for a layout game operation
 * sent to the server.
 */
using System;
using BoardKings.Economy;
using UnityEngine;

namespace BoardKings.LayoutGame
{
    [Serializable]
    public class LayoutGameData
    {
        public string Id;
        public string Variation;
        public bool IsActive;
        public bool FirstExperience;
        public LayoutGameProgression LayoutGameProgression;

        public string AggregatedId
        {
            get
            {
                // Id alone when Variation is null or empty, otherwise both joined by an
                // underscore; Id "castle" with Variation "b" gives "castle_b".
                return string.IsNullOrEmpty(Variation) ? Id : string.Format("{0}_{1}", Id, Variation);
            }
        }
    }

    [Serializable]
    public class LayoutGameHitOrMissState
    {
        [Tooltip("Move speed of slider")]
        public float Speed;
        [Tooltip("Point position, which you must hit")]
        public float HitPosition;
    }

    [Serializable]
    public class LayoutGameOperation
    {
        public LayoutGameType LayoutGameType;
        public LayoutGameHitOrMissState HitOrMissState;
        public float Difficulty;
    }

    public class ServerRequestLayoutGameOperation : Game.Communication.BaseServerRequest
    {
        public LayoutGameType LayoutGameType { get; set; }
        /// <summary>
        /// SelectionIndex and HitPosition are nullable, so a request can leave either one unset.
        /// </summary>
        public int? SelectionIndex { get; set; }
        public float? HitPosition { get; set; }
        public bool IsHigh { get; set; }
    }

    public class ServerResponseLayoutGameOperation : Game.Communication.BaseServerPlayerResourceResponse
    {
        public LayoutGamePrizeData Prize { get; set; }
        public LayoutGameProgression Progression { get; set; }
        public bool IsHigh { get; set; }
        public int? PointsDelta { get; set; }
        public bool LayoutGameCompleted { get; set; }
        public bool LayoutGameReplayable { get; set; }
        public int NumberOfCompletedMiniGames { get; set; }
    }
}
