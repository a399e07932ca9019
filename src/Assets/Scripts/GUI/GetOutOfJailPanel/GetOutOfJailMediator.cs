/*
 * Links jail events to the jail panel view and stops repeated pay-fine requests. Jail signals show
 * the panel and clear the pending-request flag, and the unjail signal hides the panel and plays a
 * sound. Player data changes refresh the fine label. A click sends RequestPayJailFineSignal only
 * when no request is pending, and the can't-afford and failed responses clear the flag so the
 * player can try again. Every listener added in OnRegister is removed in OnRemove.
 */
using BoardKings.Audio.SFX;
using BoardKings.Board;
using BoardKings.Game.DisplayManager;
using BoardKings.Player;
using BoardKings.Player.Signals;
using BoardKings.Police.Commands;
using BoardKings.Police.Communication;
using strange.extensions.mediation.impl;
using BoardKings.Board.Data;
using BoardKings.Building;
using System.Collections.Generic;
using BoardKings.Utils;

namespace BoardKings.GUI.GetOutOfJailPanel
{
    public class GetOutOfJailMediator : Mediator, IGetOutOfJailDisplayer
    {
        [Inject]
        public ISFXManager SFXManager { get; private set; }
        [Inject]
        public IPlayerModel PlayerModel { get; set; }
        [Inject]
        public IBoardModel BoardModel { get; set; }
        [Inject]
        public IDisplayManager DisplayManager { get; private set; }
        [Inject]
        public PlayerDataChangedSignal PlayerDataChangedSignal { get; set; }
        [Inject]
        public RequestPayJailFineSignal RequestPayJailFineSignal { get; set; }
        [Inject]
        public JailPlayerInstantSignal JailPlayerInstantSignal { get; set; }
        [Inject]
        public JailPlayerSignal JailPlayerSignal { get; set; }
        [Inject]
        public UnJailPlayerSignal UnJailPlayerSignal { get; set; }
        [Inject]
        public GetOutOfJailView MediatedGetOutOfJailView { get; set; }
        [Inject]
        public ResponsePayJailFineFailedSignal ResponsePayJailFineFailedSignal { get; private set; }
        [Inject]
        public ResponsePayJailFineCantAffordSignal ResponsePayJailFineCantAffordSignal { get; private set; }

        /// <summary>
        /// Set when a pay-fine request is sent and cleared by a jail, failure or can't-afford
        /// signal; while set, further clicks are ignored.
        /// </summary>
        private bool _awaitingRequestLive;

        [PostConstruct]
        public void Initialize()
        {
            // Starts cleared so the first click is sent.
            EnableRequestSending();
            DisplayManager.RegisterDisplayer<IGetOutOfJailDisplayer>(this);
        }

        public override void OnRegister()
        {
            base.OnRegister();
            PlayerDataChangedSignal.AddListener(SyncFineLabel);
            JailPlayerInstantSignal.AddListener(MediatedGetOutOfJailView.ShowGUIPanel);
            // A new jailing also clears the flag, which lifts the block left by an earlier
            // successful payment, since getting out of jail does not clear it.
            JailPlayerInstantSignal.AddListener(EnableRequestSending);
            JailPlayerSignal.AddListener(MediatedGetOutOfJailView.ShowGUIPanel);
            JailPlayerSignal.AddListener(EnableRequestSending);
            UnJailPlayerSignal.AddListener(OnGotOutOfJail);
            // Both failure responses enable clicking again so the player can retry.
            ResponsePayJailFineCantAffordSignal.AddListener(EnableRequestSending);
            ResponsePayJailFineFailedSignal.AddListener(EnableRequestSending);
            MediatedGetOutOfJailView.OnPayFineClick += OnPayFineClick;
        }

        private void OnGotOutOfJail(BoardData boardData, List<BuildingUpgradeData> buildingUpgradeDatas)
        {
            MediatedGetOutOfJailView.HideGUIPanel();
            SFXManager.Play("GotOutOfJail");
        }

        private void OnPayFineClick()
        {
            // Two quick clicks: the first sets the flag and dispatches, and the second returns
            // here until a response or a new jailing clears the flag.
            if (_awaitingRequestLive) { return; }
            _awaitingRequestLive = true;

            RequestPayJailFineSignal.Dispatch();
        }

        private void SyncFineLabel()
        {
            // Runs on every player data change and reads the current fine, whether or not the fine
            // changed.
            MediatedGetOutOfJailView.SyncJailFineAmountLabel(PlayerModel.JailFine);
        }

        public override void OnRemove()
        {
            PlayerDataChangedSignal.RemoveListener(SyncFineLabel);
            JailPlayerInstantSignal.RemoveListener(MediatedGetOutOfJailView.ShowGUIPanel);
            JailPlayerInstantSignal.RemoveListener(EnableRequestSending);
            JailPlayerSignal.RemoveListener(MediatedGetOutOfJailView.ShowGUIPanel);
            JailPlayerSignal.RemoveListener(EnableRequestSending);
            UnJailPlayerSignal.RemoveListener(OnGotOutOfJail);
            ResponsePayJailFineFailedSignal.RemoveListener(EnableRequestSending);
            ResponsePayJailFineCantAffordSignal.RemoveListener(EnableRequestSending);
            MediatedGetOutOfJailView.OnPayFineClick -= OnPayFineClick;
            // The base class runs last, after this mediator's own listeners are gone.
            base.OnRemove();
        }

        public void ChangeFineVisibility(bool show)
        {
            // The view creates its proxy if needed, so this works before the panel has ever been
            // shown.
            MediatedGetOutOfJailView.ChangeFineVisibility(show);
        }

        private void EnableRequestSending()
        {
            _awaitingRequestLive = false;
        }
    }
}
