/*
 * Carries a building upgrade request: quest data, displayed price, whether it came from the quest
 * menu, and a callback promise.
 */
using BoardKings.Economy;
using BoardKings.Utils;
using RSG;

namespace BoardKings.Building.Signals
{
public class BuildingUpgradeRequestContext
{
    public BaseQuestData     QuestData        = null;
    public BKResource        VisualPrice;
    public bool              IsFromQuestMenu  = false;
    public Promise           CallbackPromise  = null;
}
}
