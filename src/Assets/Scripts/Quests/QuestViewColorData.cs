/*
 * A serializable pair of colors: one for button text and one for the quest fill.
 */
using System;
using UnityEngine;

namespace BoardKings.Quests
{
    [Serializable]
    public class QuestViewColorData
    {
        public Color ButtonTextColor;

        public Color QuestFillColor;
    }
}
