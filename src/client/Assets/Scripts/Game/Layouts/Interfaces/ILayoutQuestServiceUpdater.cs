/*
 * Write-side contract that pushes a new layout quest or quest tile list, each with a silent flag,
 * and sets ObservedQuestInLogin, which ILayoutQuestService reads.
 */
using System.Collections.Generic;
using BoardKings.Building;

namespace BoardKings.Layouts
{
    public interface ILayoutQuestServiceUpdater
    {
        void SetLayoutQuest(BaseQuestData layoutQuest, bool silent, bool shouldPlayCutscene);
        void SetQuestItems(List<int> questTiles, bool silent);
        bool ObservedQuestInLogin { set; }
       
    }
}
