/*
 * Layout quest service contract, extending ICollectibleTileService. It exposes the current and
 * cached quest data, an enabled flag, a first-unlock flag and a strange signal raised on quest
 * changes. Buying quest items and requesting a layout transition are both sent as requests that
 * return promises of typed server responses.
 */
using BoardKings.Analytics.Events.Layouts;
using BoardKings.Building;
using BoardKings.Quests;

using RSG;

using strange.extensions.signal.impl;

namespace BoardKings.Layouts
{
    public interface ILayoutQuestService : ICollectibleTileService
    {
        BaseQuestData LayoutQuest { get; }
        BaseQuestData CachedLayoutQuest { get; }
        bool LayoutQuestEnabled { get; }
        bool MapUnlockedFirstTime { get; }

        Signal LayoutQuestChangedSignal { get; }
        IPromise<ServerResponseBuyQuestItems> RequestBuyQuestItems();
        IPromise<ServerResponseLayoutTransition> RequestLayoutTransition(BKAnalyticsEventLayoutMoved.LayoutMovedSourceType sourceType);
        bool ObservedQuestInLogin { get; } 
    }
}
