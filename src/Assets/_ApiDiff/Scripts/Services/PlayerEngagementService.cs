using MideRel.SaveManger;
using System.Collections.Generic;
using BoardKings.Board;
using BoardKings.Dice.Communication;
using BoardKings.Dice.Signals;
using BoardKings.GUI.Popup.Signals;
using BoardKings.TrainSystem;
using BoardKings.Utils.Tokens;
using strange.extensions.mediation.impl;
using MideRel.Logs;
using MideRel.Utils;

namespace BoardKings.Services {
    public class PlayerEngagementService : IPlayerEngagementService {
        [Inject]
        public IBoardModel BoardModel { get; private set; }

        [Inject]
        public ITrainSystemService TrainSystemService { get; private set; }

        [Inject]
        public StartDiceFlowSignal StartDiceFlowSignal { get; private set; }

        [Inject]
        public StartAttackDiceFlowSignal StartAttackDiceFlowSignal { get; private set; }

        [Inject]
        public DiceFlowEndedSignal DiceFlowEndedSignal { get; set; }

        [Inject]
        public AttackDiceFlowEndedSignal AttackDiceFlowEndedSignal { get; set; }

        [Inject]
        public StartOutOfRollsSignal StartOutOfRollsSignal { get; private set; }

        [Inject]
        public EndOutOfRollsSignal EndOutOfRollsSignal { get; private set; }

        private int _clientLockCount
        {
            get { return _clientLockManager.BorrowedTokenCount; }
        }

        private bool _isInMiddleOfRoll;
        private bool _isInMiddleOfOutOfRollsPopup;

        private readonly TokenManager _clientLockManager = new TokenManager();

        public bool IsPlayerEngaged
        {
            get { return _isInMiddleOfRoll || TrainSystemService.IsOnTrain || _isInMiddleOfOutOfRollsPopup || _clientLockCount > 0; }
        }

        // sticker packs and the mission quest open only while the player is not busy with a roll, a train ride or a popup flow
        public bool CanOpenStickerPacks
        {
            get { return !IsPlayerEngaged; }
        }

        public bool CanOpenMissionQuest
        {
            get { return !IsPlayerEngaged; }
        }

        // a quest's purchase is on its way (set by the quest panels that buy it, cleared when it is done)
        public bool IsProcessingQuest { get; set; }

        // the perks' animations wait until the player is not busy
        public bool CanGetPerks
        {
            get { return !IsPlayerEngaged; }
        }

        // dispatched when a roll, the out-of-rolls flow or a retained engagement ends and nothing else keeps the player busy
        public strange.extensions.signal.impl.Signal PlayerNoLongerEngagedSignal { get; } = new strange.extensions.signal.impl.Signal();

        // dispatched when a roll, the out-of-rolls flow or a retained engagement makes the player busy who was not
        public strange.extensions.signal.impl.Signal PlayerIsEngagedSignal { get; } = new strange.extensions.signal.impl.Signal();

        [PostConstruct]
        public void PostConstruct() {
            StartDiceFlowSignal.AddListener(OnStartDiceFlow);
            StartAttackDiceFlowSignal.AddListener(OnStartDiceFlow);
            DiceFlowEndedSignal.AddListener(FinishRoll);
            AttackDiceFlowEndedSignal.AddListener(FinishRoll);
            StartOutOfRollsSignal.AddListener(OnStartOutOfRolls);
            EndOutOfRollsSignal.AddListener(OnEndOutOfRolls);
        }

        public string RetainEngagement() {
            bool wasEngaged = IsPlayerEngaged;
            string token = _clientLockManager.GetToken();
            DispatchIfNewlyEngaged(wasEngaged);
            return token;
        }

        public void ReleaseEngagement(string token) {
            _clientLockManager.ReturnToken(token);
            DispatchIfNoLongerEngaged();
        }

        // a party starts only while the player is not busy with a roll, a train ride or a popup flow
        public bool CanParty {
            get { return !IsPlayerEngaged; }
        }

        private void OnStartDiceFlow(IDiceResultsServerResponse diceResult) {
            bool wasEngaged = IsPlayerEngaged;
            _isInMiddleOfRoll = true;
            DispatchIfNewlyEngaged(wasEngaged);
        }

        private void FinishRoll(List<byte> diceResults) {
            _isInMiddleOfRoll = false;
            DispatchIfNoLongerEngaged();
        }

        private void OnStartOutOfRolls() {
            bool wasEngaged = IsPlayerEngaged;
            _isInMiddleOfOutOfRollsPopup = true;
            DispatchIfNewlyEngaged(wasEngaged);
        }

        private void OnEndOutOfRolls() {
            _isInMiddleOfOutOfRollsPopup = false;
            DispatchIfNoLongerEngaged();
        }

        private void DispatchIfNewlyEngaged(bool wasEngaged) {
            if (!wasEngaged && IsPlayerEngaged) {
                PlayerIsEngagedSignal.Dispatch();
            }
        }

        private void DispatchIfNoLongerEngaged() {
            if (!IsPlayerEngaged) {
                PlayerNoLongerEngagedSignal.Dispatch();
            }
        }
    }
}
