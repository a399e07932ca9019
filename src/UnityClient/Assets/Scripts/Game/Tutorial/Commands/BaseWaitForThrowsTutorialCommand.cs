/*
 * Lets tutorial commands wait for dice-driven moves. WaitForMoves counts completed moves, on the
 * local board or during an attack, until a target is reached. It then unsubscribes, resets its
 * state and calls back. WaitForStartMove fires once on the next throw request. The counter,
 * target, mode and callback fields hold a single wait at a time.
 */
using System;
using BoardKings.Dice.Communication;
using BoardKings.Dice.Signals;
using BoardKings.Player.Signals;
using MideRel.Extensions;
namespace BoardKings.Tutorial.Commands
{
    public abstract class BaseWaitForThrowsTutorialCommand : BaseTutorialCommand
    {
        [Inject]
        public RequestThrowDiceSignal RequestThrowDiceSignal { get; private set; }
        [Inject]
        public RequestAttackDiceThrowSignal RequestAttackDiceThrowSignal { get; private set; }
        [Inject]
        public MovePlayerFinishedSignal MovePlayerFinishedSignal { get; private set; }
        [Inject]
        public AttackMovePlayerFinishedSignal AttackMovePlayerFinishedSignal { get; private set; }
         
        private int _moveCounter;
        private int _targetWaitCount;
        private bool _isLocalMoves;
        private Action _waitOverAction;

        protected void WaitForMoves(int count, Action onWaitOver = null, bool local = true)
        {
            _moveCounter = 0;
            _targetWaitCount = count;
            _waitOverAction = onWaitOver;
            // Remembers which signal was subscribed, so OnPlayerMoved removes the same listener.
            _isLocalMoves = local;

            if (_isLocalMoves)
            {
                MovePlayerFinishedSignal.AddListener(OnPlayerMoved);
            }
            else
            {
                AttackMovePlayerFinishedSignal.AddListener(OnPlayerMoved);
            }
        }

        // Calls back once, when the player next asks for a throw (on the own board if local, else on the remote board).
        protected void WaitForStartMove(Action onMoveStarted, bool local = true)
        {
            if (local)
            {
                RequestThrowDiceSignal.AddOnce(() => onMoveStarted.SafeInvoke());
            }
            else
            {
                RequestAttackDiceThrowSignal.AddOnce(() => onMoveStarted.SafeInvoke());
            }
        }

        private void OnPlayerMoved(IDiceResultsServerResponse obj)
        {
            _moveCounter++;
            // Moves before the target only increment the counter. For example, with a count of 3,
            // the third finished move ends the wait.
            if (_moveCounter != _targetWaitCount) { return; }
            
            if (_isLocalMoves)
            {
                MovePlayerFinishedSignal.RemoveListener(OnPlayerMoved);
            }
            else
            {
                AttackMovePlayerFinishedSignal.RemoveListener(OnPlayerMoved);
            }
            
            _moveCounter = 0;
            _targetWaitCount = 0;
            // The callback is cached and the fields are cleared before it runs, so the callback
            // can start a new WaitForMoves without its state being wiped afterwards.
            var cachedCallback = _waitOverAction;
            _waitOverAction = null;
            _isLocalMoves = false;
            cachedCallback.SafeInvoke();
        }
    }
}
