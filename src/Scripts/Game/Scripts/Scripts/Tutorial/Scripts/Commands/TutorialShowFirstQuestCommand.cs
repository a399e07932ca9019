/*
 * Tutorial step that waits for two player moves, then hides the main button, shows the quest
 * panel, reports the first-quest-available analytics event and releases. Skipping shows the panel
 * and hides the button without the wait or the event.
 */
using BoardKings.Analytics;
using BoardKings.Analytics.Events;
using BoardKings.Game.DisplayManager;
using BoardKings.Quests;

namespace BoardKings.Tutorial.Commands
{
    public class TutorialShowFirstQuest : BaseWaitForThrowsTutorialCommand, IDisplayBorrower
    {
        [Inject]
        public IDisplayManager DisplayManager { get; private set; }

        protected override void InternalExecute()
        {
            Retain();
            StartStep();
        }

        protected override void SkipStep()
        {
            EndStep();
        }

        /// <summary>
        /// Number of player moves that must finish before the quest panel appears.
        /// </summary>
        private const int COUNT_TO_QUEST_DISPLAY = 2;
        
        private int _moveCounter;

        private void StartStep()
        {
            WaitForMoves(COUNT_TO_QUEST_DISPLAY, OnPlayerFinishedMoves, true);
        }

        private void OnPlayerFinishedMoves()
        {
            // The panel is shown first; the analytics event and the release follow.
            EndStep();

            BKAnalyticsEventTutorial bkAnalyticsEvent = new BKAnalyticsEventTutorial(TutorialEventType.TutorialFirstQuestAvailable);
            ReportToAnalytics(bkAnalyticsEvent);
            Release();
        }

        private void EndStep()
        {
            ChangeMainButtonVisibility(false);
            DisplayManager.UseDisplayer<IQuestPanelDisplayer>(this, displayer =>
            {
                displayer.Show();
            });
        }
    }
}
