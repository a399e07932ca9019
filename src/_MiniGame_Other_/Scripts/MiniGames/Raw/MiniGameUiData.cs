/*
 * Serializable setup for a mini game's input UI. It covers how input is processed, the gesture,
 * the indicator and difficulty data, and an optional hit pointer sprite. It also sets the
 * anchoring edge, the vertical offset and the scale, all edited in the Unity inspector.
 */
using System;
using BoardKings.LayoutGame;
using UnityEngine;

namespace MiniGames
{
    [Serializable]
    public class MiniGameUiData
    {
        public MiniGameUiProcessingType ProcessingType;
        public MiniGameUiGestureType Gesture;
        public MiniGameUiIndicatorData IndicatorData;
        public MiniGameDificaltiProgression DifficultyData;
        public bool IsFold;

        [Tooltip("You can override the default MiniGame Hit Pointer here.")]
        public Sprite MiniGameHitPointer;

        [Tooltip("For artist, if offset <0 then Top, else Bottom")]
        public RectTransform.Edge MiniGameUIEdge = RectTransform.Edge.Top;

        [Tooltip("You can override the default MiniGame Hit Pointer here.")]
        public float OffsetY = -134;

        [Tooltip("You can change scale UI size")]
        public Vector2 UISystemScale = new Vector2(1f, 1f);
        
        /// <summary>
        /// Only the processing type and gesture are set here. The other fields keep their
        /// initializers, and IndicatorData, DifficultyData and the sprite stay null when the object
        /// is created in code.
        /// </summary>
        public MiniGameUiData(MiniGameUiProcessingType ind, MiniGameUiGestureType ges)
        {
            ProcessingType = ind;
            Gesture = ges;
        }
    }

    [Serializable]
    public class MiniGameUiIndicatorData
    {
        public IndicatorType Type;
        /// <summary>
        /// MiniGameManager treats a pointer distance whose absolute value is below this as a
        /// success.
        /// </summary>
        public float SuccessPrecision = 0.1f;
        public float TargetPointPosition = 0.5f;

    }
}
