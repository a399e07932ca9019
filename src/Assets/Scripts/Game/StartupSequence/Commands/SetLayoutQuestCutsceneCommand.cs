/*
 * Startup step that, on the player's own board, feeds the last login response's quest item tiles
 * and new-layout quest into the layout quest updater. If a cutscene is playing, it flags that the
 * quest was seen at login and stays retained until the cutscene ends. Otherwise it releases right
 * away.
 */
using System.Linq;
using BoardKings.Board;
using BoardKings.Building;
using BoardKings.Cutscenes.Action;
using BoardKings.Cutscenes.Signals;
using BoardKings.Game.Communication;
using BoardKings.Game.Session;
using BoardKings.Layouts;
using strange.extensions.command.impl;

namespace BoardKings.Game.StartupSequence.Commands
{
    public class SetLayoutQuestCutsceneCommand : Command
    {
        
        [Inject]
        public ISessionModel SessionModel { get; private set; }

        [Inject]
        public IBoardModel BoardModel { get; private set; }

        [Inject]
        public ICutsceneSystem CutsceneSystem { get; private set; }

        [Inject]
        public ILayoutQuestServiceUpdater LayoutQuestServiceUpdater { get; private set; }

        [Inject]
        public CutsceneHasEndedSignal CutsceneHasEndedSignal { get; private set; }
        
        public override void Execute()
        {
            if (!BoardModel.IsOwnBoard)
            {
                return;
            }
            Retain();
            SetLayoutQuest();
        }
        
        private void SetLayoutQuest()
        {
            ServerResponseLogin lastResponse = SessionModel.LastLoginResponse;
            // A response with a remote board owner uses the mingle quest tiles; without one it
            // uses the local quest tiles.
            var questTiles = lastResponse.RemoteBoardOwner == null ? lastResponse.LocalQuestItemTiles : lastResponse.MingleQuestItemTiles;
            LayoutQuestServiceUpdater.SetQuestItems(questTiles, false);

            // FirstOrDefault yields null when no NewLayout quest exists, and that null is passed
            // on to SetLayoutQuest unchanged.
            var questupgradedata = lastResponse.Quests.FirstOrDefault(quest => quest.QuestType == QuestType.NewLayout);
            LayoutQuestServiceUpdater.SetLayoutQuest(questupgradedata, false, true);
            
            
            // Cutscene handler
            if (CutsceneSystem.IsCutscenePlaying)
            {
                // The flag is set only on the cutscene path; with no cutscene playing it is left
                // as it was.
                LayoutQuestServiceUpdater.ObservedQuestInLogin = true;
                CutsceneHasEndedSignal.AddOnce(Release);
                return;
            }

            Release();
        }
    }
}
