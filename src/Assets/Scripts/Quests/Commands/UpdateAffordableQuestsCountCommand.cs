/*
 * Recounts the affordable quests in the quest model, then signals the display; this order lets the
 * display read the new count.
 */
using BoardKings.Quests.Signals;
using strange.extensions.command.impl;

namespace BoardKings.Quests.Commands
{
    public class UpdateAffordableQuestsCommand : Command
    {
        [Inject]
        public IQuestModel QuestModel { get; set; }
        [Inject]
        public DisplayAffordableQuestsSignal DisplayAffordableQuestsSignal { get; set; }

        public override void Execute()
        {
            QuestModel.UpdateAffordableQuestsCount();
            DisplayAffordableQuestsSignal.Dispatch();
        }
    }
}
