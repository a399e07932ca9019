/*
 * Supplies the random and scored outcomes the mini-game UI asks for, using the values handed to
 * Init. Instance is set in Awake so that indicators can read Iteration, which the UI manager
 * writes before each input. Init must run before ProcessPointerIndicatorResult, which reads the
 * success precision from those values.
 */
using System;
using System.Collections.Generic;
using System.Timers;
using MiniGames;
using UnityEngine;

namespace BoardKings.Layouts.Tool.MiniGames
{
    public class ToolMiniGameServer : MonoBehaviour
    {
        public static ToolMiniGameServer Instance;

        private MiniGameDataValues _data;

        public int Iteration;
        private List<string> boxItemVariations = new List<string>() { "Cube", "Sphere", "Cylinder", "Plane" };

        private void Awake()
        {
            Instance = this;
        }

        public void Init(MiniGameDataValues data)
        {
            _data = data;
        }

        public MiniGameDataValues GetValues()
        {
            return _data;
        }

        /// <summary>
        /// Succeeds only when the distance is strictly below SuccessPrecision: with a precision of
        /// 0.1, 0.05 passes and 0.1 fails.
        /// </summary>
        public bool ProcessPointerIndicatorResult(float result)
        {
            if (Mathf.Abs(result) < _data.UiData.IndicatorData.SuccessPrecision)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The integer Range excludes 10, so it yields 0–9; four of the ten values (0–3) give true,
        /// a 40% chance.
        /// </summary>
        public bool GetResultChooseOneLowOrHigh()
        {
            var random = UnityEngine.Random.Range(0, 10);

            return random < 4 ? true : false;
        }

        /// <summary>
        /// Exactly one entry is true, at a random index; a count of 0 or less gives an empty list.
        /// </summary>
        public List<bool> GetResultsForChooseOne(int count)
        {
            var index = UnityEngine.Random.Range(0, count);

            List<bool> result = new List<bool>();
            for (int i = 0; i < count; i++)
            {
                if (i == index)
                {
                    result.Add(true);
                }
                else
                {
                    result.Add(false);
                }
            }

            return result;
        }

        public string GetResultChooseOneResource()
        {
            var randomRange = UnityEngine.Random.Range(0, boxItemVariations.Count);
            print($"GetResultChooseOneResource: {randomRange}");
            return boxItemVariations[randomRange];
        }


        /// <summary>
        /// Returns the same list instance that GetResultChooseOneResource picks from.
        /// </summary>
        public List<string> GetResultChooseOneResourceAllNames()
        {
            return boxItemVariations;
        }
    }
}
