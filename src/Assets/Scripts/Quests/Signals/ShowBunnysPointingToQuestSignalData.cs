/*
 * Payload for ShowBunnysPointingToQuestSignal: a building index, whether to show, an offset and a
 * quest flag, all fixed by the constructor because every setter is private.
 */
using UnityEngine;

namespace BoardKings.Quests.Signals
{
    public class ShowBunnysPointingToQuestSignalData
    {
        /// <summary>
        /// When omitted, offset defaults to Vector3.zero and fixQuest to false.
        /// </summary>
        public ShowBunnysPointingToQuestSignalData(byte buildingIndex, bool show, Vector3 offset = default(Vector3), bool fixQuest = false)
        {
            BuildingIndex = buildingIndex;
            Show = show;
            Offset = offset;
            FixQuest = fixQuest;
        }

        public byte BuildingIndex { get; private set; }

        // Building tiles are indexed by their building's index
        public byte TileIndex { get { return BuildingIndex; } }

        public bool Show { get; private set; }

        public Vector3 Offset { get; private set; }

        public bool FixQuest { get; private set; }
    }
}
