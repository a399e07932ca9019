/*
 * Keeps the quest badge's number in step with QuestModel.AffordableQuestsCount. On each
 * DisplayAffordableQuestsSignal it reads the count, which the model computes in
 * UpdateAffordableQuestsCount, and shows it on the badge. A count of zero clears and hides the
 * badge instead.
 */
using BoardKings.GUI.Base;
using BoardKings.Quests.Signals;
using strange.extensions.context.api;
using strange.extensions.mediation.impl;

namespace BoardKings.Quests
{
    public class QuestBadgeMediator : BaseBadgeMediator
    {
        [Inject]
        public QuestBadgeView QuestBadgeView { get; set; }

        [Inject]
        public IQuestModel QuestModel { get; set; }

        [Inject]
        public DisplayAffordableQuestsSignal DisplayAffordableQuestsSignal { get; set; }

        protected override BaseBadgeView BaseBadgeView
        {
            get { return QuestBadgeView; }
        }

        public override void OnRegister()
        {
            base.OnRegister();

            DisplayAffordableQuestsSignal.AddListener(DisplayAffordableQuests);
        }

        public override void OnRemove()
        {
            // Unsubscribes before the base teardown, the reverse of the order used in OnRegister.
            DisplayAffordableQuestsSignal.RemoveListener(DisplayAffordableQuests);

            base.OnRemove();
        }

        /// <summary>
        /// Reads the count as stored and does not recompute it.
        /// </summary>
        public void DisplayAffordableQuests()
        {
            var affordableQuestsCount = QuestModel.AffordableQuestsCount;

            if (affordableQuestsCount == 0)
            {
                ClearAndHideBadge();

                return;
            }

            SetAndShowBadge(affordableQuestsCount);
        }
    }
}
