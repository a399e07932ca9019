/*
 * Drives the engage button through a stack of IEngageButtonState objects. Push, pop and change
 * requests arrive as signals from IEngageButtonService, and only the top state is entered, ticked
 * each frame and exited. Every transition calls OnExit on the leaving state before OnEnter on the
 * arriving one, and each receives the other as its argument. Board load and update signals refresh
 * the view's bar with the board owner unless the board is the player's own, while bar text and
 * release requests are forwarded to EngageButtonView. Listeners added in OnRegister are removed in
 * OnRemove, so the two lists must stay matched.
 */
using BoardKings.Board;
using BoardKings.Board.Data;
using BoardKings.Board.Signals;
using BoardKings.Logs;
using BoardKings.Player.Profile;
using BoardKings.Utils;

using MideRel.Logs;

using System.Collections;
using System.Collections.Generic;

using UnityEngine;

namespace BoardKings.EngageButton
{
    public class EngageButtonMediator : DelayedMediator, IEngageButton
    {
        [Inject]
        public BoardDataLoadedSignal BoardDataLoadedSignal { get; private set; }

        [Inject]
        public BoardDataUpdatedSignal BoardDataUpdatedSignal { get; private set; }

        [Inject]
        public IBoardModel BoardModel { get; private set; }

        [Inject]
        public IEngageButtonService EngageButtonService { get; private set; }

        [Inject]
        public EngageButtonView MediatedEngageButtonView { get; private set; }

        [Inject]
        public IProfilePictureProvider ProfilePictureProvider { get; private set; }

        [Inject]
        public IBKLoggingService BKLoggingService { get; private set; }

        /// <summary>
        /// Returns the top of the stack, or null when the stack is empty. Pop and change requests
        /// compare their first argument against this value by reference.
        /// </summary>
        public IEngageButtonState CurrentState
        {
            get { return _stateStack.Count == 0 ? null : _stateStack.Peek(); }
        }

        private readonly Stack<IEngageButtonState> _stateStack = new Stack<IEngageButtonState>();

        public override void OnRegister()
        {
            base.OnRegister();       
            EngageButtonService.EngageButtonChangeStateSignal.AddListener(ChangeState);
            EngageButtonService.EngageButtonPopStateSignal.AddListener(PopState);      
            EngageButtonService.EngageButtonPushStateSignal.AddListener(PushState);
            EngageButtonService.EngageButtonChangeTextSignal.AddListener(SetBarData);
            EngageButtonService.EngageButtonRequestReleaseSignal.AddListener(OnEngageButtonRequestRelease);
            BoardDataLoadedSignal.AddListener(OnBoardDataLoaded);
            BoardDataUpdatedSignal.AddListener(OnBoardDataUpdated);
        }

        public override void OnRemove()
        {
            base.OnRemove();
            BoardDataUpdatedSignal.RemoveListener(OnBoardDataUpdated);
            BoardDataLoadedSignal.RemoveListener(OnBoardDataLoaded);
            EngageButtonService.EngageButtonChangeStateSignal.RemoveListener(ChangeState);
            EngageButtonService.EngageButtonPopStateSignal.RemoveListener(PopState);      
            EngageButtonService.EngageButtonPushStateSignal.RemoveListener(PushState);
            EngageButtonService.EngageButtonChangeTextSignal.RemoveListener(SetBarData);
            EngageButtonService.EngageButtonRequestReleaseSignal.RemoveListener(OnEngageButtonRequestRelease);
        }

        private void OnBoardDataLoaded(BoardData boardData, bool isReload, BoardInitializationType reason)
        {
            // The load arguments are ignored, so a load and an update refresh the bar in the same
            // way.
            UpdateAmandaBoardData();
        }

        private void OnBoardDataUpdated()
        {
            UpdateAmandaBoardData();
        }

        private void UpdateAmandaBoardData()
        {
            // On the player's own board the bar keeps whatever data it last received.
            if (BoardModel.IsOwnBoard)
            {
                return;
            }

            MediatedEngageButtonView.UpdateAmandaBarData(BoardModel.BoardOwner, ProfilePictureProvider);
        }

        private void OnEngageButtonRequestRelease()
        {
            MediatedEngageButtonView.RequestRelease();
        }

        public void PushState(IEngageButtonState nextState)
        {
            IEngageButtonState oldState = CurrentState;
            // Pushing before the callbacks run means CurrentState already returns nextState inside
            // OnExit and OnEnter. The old state stays below and is entered again when nextState is
            // popped. For example, with stack [A], pushing B calls A.OnExit(B) and then
            // B.OnEnter(this, view, A).
            _stateStack.Push(nextState);

            if (oldState != null)
            {
                oldState.OnExit(nextState);
            }

            nextState.OnEnter(this, MediatedEngageButtonView, oldState);
        }

        public void PopState(IEngageButtonState currentState)
        {
            // A mismatch is only logged, and the top is popped whichever state was passed.
            if (currentState != CurrentState)
            {
                BKLoggingService.Log("Not authorized to pop state, current state is not "
                    + currentState + ". Popping top instead. YOLO", LogLevelType.Error);
            }

            if (_stateStack.Count == 0)
            {
                BKLoggingService.Log("EngageButtonMediator: Cannot pop state from stack - no states in the stack.", LogLevelType.Error);
                return;
            }

            IEngageButtonState fromState = _stateStack.Pop();

            // With [A, B], popping calls B.OnExit(A) and then A.OnEnter(this, view, B). Popping
            // the last state calls OnExit(null), enters nothing and leaves CurrentState null.
            IEngageButtonState toState = _stateStack.Count <= 0 
                ? null 
                : _stateStack.Peek();

            BKLoggingService.Log("Engage button: Change state to: " + toState, LogLevelType.Log);

            fromState.OnExit(toState);

            if (toState != null)
            {
                toState.OnEnter(this, MediatedEngageButtonView, fromState);
            }
        }

        public void ChangeState(IEngageButtonState currentState, IEngageButtonState nextState)
        {
            // Unlike PopState, a mismatch cancels the request. On an empty stack CurrentState is
            // null, so ChangeState(null, X) installs a first state.
            if (currentState != CurrentState)
            {
                BKLoggingService.Log("Not authorized to change state, current state is not " + currentState, LogLevelType.Error);
                return;
            }

            BKLoggingService.Log("Engage button: Change state to: " + nextState, LogLevelType.Log);       

            IEngageButtonState oldState = null;

            if (_stateStack.Count > 0)
            {
                oldState = _stateStack.Pop();
                oldState.OnExit(nextState);
            }

            // A null nextState only removes the top, and any state beneath becomes current without
            // an OnEnter call.
            if (nextState != null)
            {
                _stateStack.Push(nextState);
                nextState.OnEnter(this, MediatedEngageButtonView, oldState);
            } 
        }

        public override IEnumerator OnDelayedRegister()
        {
            // The ready signal is dispatched only after the end of the frame in which this
            // coroutine starts.
            yield return new WaitForEndOfFrame();
            BKLoggingService.Log("Engage button is ready", LogLevelType.Log);
            EngageButtonService.EngageButtonReadySignal.Dispatch();
        }

        private void SetBarData(EngageButtonBarData barData)
        {
            MediatedEngageButtonView.SetBarData(barData);
        }

        private void Update()
        {
            // Only the top state is ticked, and states lower in the stack receive no OnUpdate.
            if (CurrentState != null)
            {
                CurrentState.OnUpdate();
            }
        }
    }
}
