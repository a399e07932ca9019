/*
 * Supplies Transforms for where each quest bunny type spawns and where it is displayed.
 */
using UnityEngine;

namespace BoardKings.QuestBunnies
{
    public interface IQuestBunnyLocationProvider
    {
        Transform GetSpawnLocation(QuestBunnyType type);
        Transform GetDisplayLocation(QuestBunnyType type);
    }
}
