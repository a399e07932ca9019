/*
 * Strange command that empties the quest model's building upgrade data by passing it an empty
 * array along with the flag true.
 */
using BoardKings.Quests;
using strange.extensions.command.impl;

namespace BoardKings.Quests.Commands
{
    public class CleanQuestsCommand : Command
    {
        [Inject] public IQuestModel QuestModel {get; private set;}

        public override void Execute()
        {
            QuestModel.SetBuildingUpgradeData(new Building.BuildingUpgradeData[]{}, true);
        }
    }
}
