/*
 * Scripts a second fake visitor on the player's own board who damages a building and is sent to
 * jail while the player repairs it. After one player move, the visitor is placed and then moved at
 * a delay of 2 each time: first to damage, then a plain move that also adds a fake fix quest, then
 * into jail. Three flags join the player's repair, the jailing and an optional camera zoom to the
 * damaged building. Only when these agree does the camera move to the jail, the money effect play,
 * the visitor pay its fine and the command release.
 */
using System.Collections.Generic;
using BoardKings.Game.ServerMock.Server;
using BoardKings.GUI.GetOutOfJailPanel;
using BoardKings.Building;
using BoardKings.Building.Signals;
using BoardKings.Game.FeatureFlags;
using BoardKings.Player;
using BoardKings.Player.Signals;
using BoardKings.Quests;
using BoardKings.RemoteEventService.Messages.Data;
using BoardKings.RemoteEventService.Messages.Players;
using BoardKings.Game.DisplayManager;
using BoardKings.Tutorial.Effects;
using BoardKings.Utils.DelayDispatch;

namespace BoardKings.Tutorial.Commands
{
    public class TutorialSecondVisitorCommand : BaseVisitorTutorialCommand, IDisplayBorrower
    {
        /// <summary>
        /// Scripted path: start at tile 12, 3 steps to Damage, 4 plain steps, then 6 steps to
        /// EnterJail; each move is sent 2 after the previous one.
        /// </summary>
        private const byte VISITOR_START_TILE_INDEX = 12;
        private const byte VISITOR_STEPS_TO_DAMAGE = 3;
        private const byte VISITOR_STEPS_FIRST_MOVE = 4;
        private const byte VISITOR_STEPS_TO_POLICE = 6;
        private const float VISITOR_MOVE_TIME = 2f;
        private const float DELAY_BEFORE_ZOOM_TO_FIX = 1.5f;
        private const float DELAY_BEFORE_JAIL_EXIT = 1.5f;
        private const float TIME_BEFORE_JAIL_FINE_APPEAR = 2f;
        private const float DELAY_BEFORE_CARROTS_EFFECT = 0.7f;
        private const float DELAY_BEFORE_STARS_EFFECT = 0.8f;
        private const float DELAY_BEFORE_CAMERA_ZOOM_TO_JAIL = 0.2f;

        [Inject]
        public IPlayerModel PlayerModel { get; private set; }
        [Inject]
        public IQuestModel QuestModel { get; private set; }
        [Inject]
        public IFeatureFlagsModel FeatureFlagsModel { get; private set; }
        [Inject]
        public IDisplayManager DisplayManager { get; private set; }
        [Inject]
        public IDelayedDispatcher DelayedDispatcher { get; private set; }
        [Inject]
        public PlayerDataChangedSignal PlayerDataChangedSignal { get; private set; }

        /// <summary>
        /// Cached visitor, so all messages share one clone and one random avatar.
        /// </summary>
        private BasePlayer _secondVisitor;
        /// <summary>
        /// Join flags read by FinishFixStep: the repair has happened, the visitor is in jail, and a
        /// zoom to the damaged building is still running.
        /// </summary>
        private bool _wasBuildingFixed;
        private bool _isVisitorJailed;
        private bool _waitForZoom;

        protected override void InternalExecute()
        {
            Retain();
            WaitForMoves(1, OnPlayerMoved, true);
        }

        private void OnPlayerMoved()
        {
            ChangeMainButtonVisibility(false);
            CreateSecondVisitor();
        }

        private void CreateSecondVisitor()
        {
            ResetVisitorPosition(VISITOR_START_TILE_INDEX);
            RemotePlayerMoveMessage message = GeneratePlayerMove(RealTimeLandingActionType.None, 0);
            TutorialEventProvider.SendMessage(message);

            DelayedDispatcher.Dispatch(VisitorMoveToDamage, VISITOR_MOVE_TIME);
        }

        private void VisitorMoveToDamage()
        {
            RemotePlayerMoveMessage message = GeneratePlayerMove(RealTimeLandingActionType.Damage, VISITOR_STEPS_TO_DAMAGE);
            var serverLoginSettings = MockLoginSettings.GetDefaultLoginSettings();
            // The board owner's score drops by the default mock BaseBuildingScore; for example, a
            // base score of 10 sends a delta of -10.
            message.BoardOwnerScoreDelta = -serverLoginSettings.BaseBuildingScore;
            TutorialEventProvider.SendMessage(message);

            DelayedDispatcher.Dispatch(VisitorFirstMove, VISITOR_MOVE_TIME);
        }

        private void VisitorFirstMove()
        {
            RemotePlayerMoveMessage message = GeneratePlayerMove(RealTimeLandingActionType.None, VISITOR_STEPS_FIRST_MOVE);
            TutorialEventProvider.SendMessage(message);

            // The fix quest is added and the repair wait begins before the visitor moves on, so a
            // repair can land at any point during the walk to the police.
            AddFixQuest();
            WaitForBuildingQuest(OnBuildingFixed);

            DelayedDispatcher.Dispatch(VisitorMoveToPolice, VISITOR_MOVE_TIME);
        }

        private void VisitorMoveToPolice()
        {
            RemotePlayerMoveMessage message = GeneratePlayerMove(RealTimeLandingActionType.EnterJail, VISITOR_STEPS_TO_POLICE);
            TutorialEventProvider.SendMessage(message);
            DelayedDispatcher.Dispatch(VisitorEnteredJail, VISITOR_MOVE_TIME);
        }

        private void VisitorEnteredJail()
        {
            _isVisitorJailed = true;
            // ZoomToFix runs 1.5 after the jailing, which is 3.5 after the EnterJail move was
            // sent.
            DelayedDispatcher.Dispatch(ZoomToFix, DELAY_BEFORE_ZOOM_TO_FIX);
        }

        private void ZoomToFix()
        {
            // If the building is still damaged, the camera points at it and _waitForZoom blocks
            // FinishFixStep until the zoom ends; a repair made meanwhile is picked up in
            // OnZoomToFixDone.
            if (_wasBuildingFixed == false)
            {
                _waitForZoom = true;

                DisplayManager.UseDisplayer<ITutorialEffectsManagerDisplayer>(this, displayer =>
                {
                    StartMoveCamera(displayer.FixCameraDirectionData, false, () =>
                    {
                        OnZoomToFixDone();
                    });
                });
            }
            else
            {
                // Already repaired: a repair made before the jailing was blocked by
                // _isVisitorJailed, so the jail stage continues from here.
                FinishFixStep();
            }
        }

        private void OnZoomToFixDone()
        {
            _waitForZoom = false;
            FinishFixStep();
        }

        private void OnBuildingFixed(ServerResponseBuildingUpgrade serverResponseBuildingUpgrade, BuildingUpgradeRequestData buildingUpgradeRequestData)
        {
            _wasBuildingFixed = true;
            FinishFixStep();
        }

        private void FinishFixStep()
        {
            // A repair before the jailing gives false here from OnBuildingFixed, and ZoomToFix's
            // else branch continues later. A repair after the zoom has finished gives true
            // straight from OnBuildingFixed.
            bool shouldContinue = _wasBuildingFixed && _isVisitorJailed && !_waitForZoom;
            if (shouldContinue)
            {
                DelayedDispatcher.Dispatch(ZoomToPoliceAndJail, DELAY_BEFORE_CAMERA_ZOOM_TO_JAIL);
            }
        }

        private void ZoomToPoliceAndJail()
        {
            DisplayManager.UseDisplayer<ITutorialEffectsManagerDisplayer>(this, displayer =>
            {
                StartMoveCamera(displayer.JailCameraDirectionData, false, () =>
                {
                    OnZoomToJailDone();
                });
            });
        }

        private void OnZoomToJailDone()
        {
            // The carrots effect plays 0.7 after the camera reaches the jail, and the fine payment
            // follows at 1.5.
            DelayedDispatcher.Dispatch(ShowCarrotsEffectToPolice, DELAY_BEFORE_CARROTS_EFFECT);
            DelayedDispatcher.Dispatch(VisitorExitViaFine, DELAY_BEFORE_JAIL_EXIT);
        }

        private void ShowCarrotsEffectToPolice()
        {
            DisplayManager.UseDisplayer<ITutorialEffectsManagerDisplayer>(this, displayer =>
            {
                // Stars appear 0.8 after the money effect, which starts at once; NoCash picks cash
                // over carrots.
                DelayedDispatcher.Dispatch(() =>
                {
                    displayer.ShowPoliceRisingStarsEffect();
                }, DELAY_BEFORE_STARS_EFFECT);
                if (FeatureFlagsModel.NoCash)
                {
                    displayer.ShowCashJailToPoliceEffect();
                }
                else
                {
                    displayer.ShowCarrotsJailToPoliceEffect();
                }
            });
        }

        private void VisitorExitViaFine()
        {
            DelayedDispatcher.Dispatch(ShowCarrotsEffectToPolice, DELAY_BEFORE_CARROTS_EFFECT);
            // The fine message names the cached visitor and targets the player's own board.
            TutorialEventProvider.SendMessage(new RemotePlayerPayJailFineMessage
            {
                Player = GetVisitor(),
                SenderPublicPlayerId = "TutorialFakeId-3",
                TargetPublicBoardId = BoardModel.PublicBoardId
            });
            // Release waits 2 more, so the step ends 3.5 after the jail zoom completes.
            DelayedDispatcher.Dispatch(LateFinishUp, TIME_BEFORE_JAIL_FINE_APPEAR);
        }

        private void LateFinishUp()
        {
            Release();
        }

        private void AddFixQuest()
        {
            // Works on a copy of the current upgrade list: appends the fake fix entry chosen by
            // the NoCash flag and writes the whole array back.
            List<BuildingUpgradeData> currentData = new List<BuildingUpgradeData>(QuestModel.CopyBuildingUpgradeData());
            BuildingUpgradeData fakeData = TutorialConsts.FakeFixBuildingUpgrade(FeatureFlagsModel.NoCash);
            currentData.Add(fakeData);
            QuestModel.SetBuildingUpgradeData(currentData.ToArray(), false);
        }

        protected override BasePlayer GetVisitor()
        {
            if (_secondVisitor != null)
            {
                return _secondVisitor;
            }

            _secondVisitor = TutorialModel.GetTutorialPlayer("TutorialFakeId-3").CloneAsPublicBasePlayer();
            _secondVisitor.Avatar = TutorialModel.GenerateRandomAvatarNonSelected();
            return _secondVisitor;
        }

        protected override string GetVisitorPublicId()
        {
            // Matches the id used in GetVisitor.
            return "TutorialFakeId-3";
        }

        protected override void SkipStep()
        {
            // Skipping only leaves the main button hidden; no visitor is scripted.
            ChangeMainButtonVisibility(false);
        }
    }
}
