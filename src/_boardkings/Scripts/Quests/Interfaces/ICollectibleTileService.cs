/*
 * Exposes quest collectible tiles as integers, plus signals for service start and item shuffling.
 */
using System.Collections.Generic;
using strange.extensions.signal.impl;

namespace BoardKings.Quests
{
    public interface ICollectibleTileService
    {
        List<int> QuestCollectibleTiles { get; }
        Signal ServiceStartedSignal { get; }
        Signal ShuffleItemsSignal { get; }
    }
}
