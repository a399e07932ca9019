/*
 * Connects the town hall service to the office view: on register it hands itself to
 * ITownHallService as the controller and follows board switches to update the mayor, undoing both
 * on removal. PrepareTownhall must run before PlayTownhallEnteringSequence, since the view creates
 * the office and its animator there. The entering sequence shows the office, rewinds its animator,
 * swaps the main camera for the office camera and returns a promise for the end of the enter
 * animation; FinishSequence reverses the camera swap and hides the office.
 */
using BoardKings.Board;
using BoardKings.Board.Data;
using BoardKings.Board.Signals;
using BoardKings.GameCamera;
using RSG;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace BoardKings.LevelUp
{
    public class TownHallControllerMediator : Mediator, ITownHallController
    {
        [Inject]
        public IRootCameraController RootCameraController { get; private set; }

        [Inject]
        public ITownHallService TownHallService { get; private set; }

        [Inject]
        public IBoardModel BoardModel { get; private set; }

        [Inject]
        public TownHallControllerView MediatedView { get; private set; }

        [Inject]
        public ApplyingNewBoardSignal ApplyingNewBoardSignal { get; private set; }

        public override void OnRegister()
        {
            base.OnRegister();

            TownHallService.RegisterController(this);

            ApplyingNewBoardSignal.AddListener(OnBoardSwitched);
        }

        public override void OnRemove()
        {
            base.OnRemove();

            TownHallService.UnregisterController();

            ApplyingNewBoardSignal.RemoveListener(OnBoardSwitched);
        }

        public void PrepareTownhall()
        {
            MediatedView.InitializeTownHall();
        }

        public IPromise PlayTownhallEnteringSequence()
        {
            MediatedView.ToggleTownhallOffice(true);

            MediatedView.ResetAnimator();
            
            SwitchCameras(true);

            return MediatedView.PlayEnterTownhall();
        }

        public void FinishSequence()
        {
            SwitchCameras(false);
            MediatedView.ToggleTownhallOffice(false);
        }

        private void SwitchCameras(bool showTownhall)
        {
            // With no office camera yet, both cameras are left as they are, so the main camera is
            // never disabled without a replacement.
            if (MediatedView.TownHallCamera != null)
            {
                RootCameraController.MainCamera.enabled = !showTownhall;
                MediatedView.TownHallCamera.enabled = showTownhall;
            }
        }

        private void OnBoardSwitched(SO_LayoutConnections layoutConfig)
        {
            // Only the player's own board changes the mayor; other boards keep the current one.
            if (!BoardModel.IsOwnBoard)
            {
                return;
            }

            MediatedView.SetMayor(layoutConfig.MayorBunny);
        }
    }
}
