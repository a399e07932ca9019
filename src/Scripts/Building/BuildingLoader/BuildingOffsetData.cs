/*
 * Holds two local-space offsets kept for each loaded building: quest and occupy.
 */
using UnityEngine;

namespace BoardKings.Building
{
    public class BuildingOffsetData
    {
        public Vector3 LocalQuestOffset;
        public Vector3 LocalOccupyOffset;
    }
}
