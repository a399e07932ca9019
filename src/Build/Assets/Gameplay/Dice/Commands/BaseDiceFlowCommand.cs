/*
 * Runs one dice turn as a retained command that chains two promises. Resolving _showDicePromise
 * calls MovePlayer, and resolving _movePlayerPromise runs PlayerFinishedMove and then FlowEnded,
 * which releases the command. Subclasses supply the dice display, the move and the post-move work,
 * and may hook FlowStarted. Once a dice summary animation passes a progress threshold, it resolves
 * _showDicePromise itself, so the move starts before that animation is over.
 */
using System;
using BoardKings.Analytics;
using BoardKings.GUI.MainPanel.Signals;
using BoardKings.Player.Signals;
using strange.extensions.command.impl;
using strange.extensions.promise.api;
using strange.extensions.promise.impl;

namespace BoardKings.Dice.Commands
{
    public abstract class BaseDiceFlowCommand : Command
    {
        /// <summary>
        /// Progress fractions of the dice summary animation at which the move begins: 0.4 for a
        /// normal roll, 0.82 for a double.
        /// </summary>
        private const float ANIMATION_THRESHOLD_SUMMARY_TO_MOVE = 0.4f;
        private const float ANIMATION_THRESHOLD_DOUBLE_SUMMARY_TO_MOVE = 0.82f;

        protected readonly IPromise _showDicePromise = new Promise();
        protected readonly IPromise _movePlayerPromise = new Promise();

        [Inject]
        public SelfFocusPlayerSignal SelfFocusPlayerSignal { get; private set; }

        [Inject]
        public DiceSummaryAnimationStartedSignal DiceSummaryAnimationStartedSignal { get; set; }

        public override void Execute()
        {
            // Retain keeps the command alive after Execute returns, and FlowEnded must call
            // Release to end it.
            Retain();
            FlowStarted();

            // All handlers are attached before ShowDice runs, because a subclass may resolve
            // _showDicePromise synchronously inside ShowDice.
            _showDicePromise.Then(MovePlayer);
            DiceSummaryAnimationStartedSignal.AddListener(OnDiceSummaryAnimationStarted);

            _movePlayerPromise
                .Then(PlayerFinishedMove)
                .Finally(FlowEnded);

            SelfFocusPlayerSignal.Dispatch();
            ShowDice();
        }

        private void OnDiceSummaryAnimationStarted(IPromise summaryAnimationPromise, bool isDouble)
        {
            // Only the first summary animation of this flow is handled.
            DiceSummaryAnimationStartedSignal.RemoveListener(OnDiceSummaryAnimationStarted);

            bool startedMoving = false;
            var threshold = isDouble
                ? ANIMATION_THRESHOLD_DOUBLE_SUMMARY_TO_MOVE
                : ANIMATION_THRESHOLD_SUMMARY_TO_MOVE;

            // startedMoving stops later progress reports from resolving the promise a second time.
            // For a normal roll a report of 0.5 starts the move, while a double ignores it and
            // waits for 0.82.
            summaryAnimationPromise.Progress(progress =>
            {
                if (progress < threshold || startedMoving)
                    return;

                _showDicePromise.Dispatch();
                startedMoving = true;
            });
        }

        protected abstract void ShowDice();

        protected abstract void MovePlayer();

        protected virtual void FlowStarted()
        {
        }

        protected virtual void PlayerFinishedMove()
        {
            ReportRollsToAnalytics();
            OnPlayerFinishedMove();
        }

        protected abstract void OnPlayerFinishedMove();

        protected virtual void FlowEnded()
        {
            // The listener is removed here as well, so a flow whose summary animation never starts
            // does not leave it attached.
            DiceSummaryAnimationStartedSignal.RemoveListener(OnDiceSummaryAnimationStarted);
            Release();
        }
        
        /// <summary>
        /// The roll is counted only while the analytics manager reports an active session.
        /// </summary>
        private void ReportRollsToAnalytics()
        {
            IBKAnalyticsManager analyticsManager = injectionBinder.GetInstance<IBKAnalyticsManager>();

            if (!analyticsManager.IsInSession)
            {
                return;
            }

            analyticsManager.SessionStatistics.IncrementRolls();
        }
    }
}
