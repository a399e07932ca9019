/*
 * Contract for setting a layout's quest and its quest tile ids, each with a silent flag.
 */
using System.Collections.Generic;
using BoardKings.Building;

namespace BoardKings.Layouts {
    public interface ILayoutQuestServiceUpdator {
        void SetLayoutQuest(BaseQuestData layoutQuest, bool silent, bool shouldPlayCutscene);
        void SetQuestItems(List<int> questTiles, bool silent);
    }
}
