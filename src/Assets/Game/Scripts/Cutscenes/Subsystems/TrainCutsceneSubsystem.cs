/*
 * Runs train cutscene actions as coroutines. An arrive or depart action dispatches the matching
 * train-system signal. When the action asks to wait, the coroutine then polls every half second
 * until the train reports an Idle animation mode. The wait depends on the _trainIsMoving flag,
 * which a listener clears on the first Idle update before removing itself. IsWorking stays set for
 * the whole action, and actions that arrive while it is set are ignored.
 */
using System;
using System.Collections;
using BoardKings.Cutscenes.Action;
using BoardKings.TrainSystem;
using MideRel.Extensions;
using UnityEngine;

namespace BoardKings.Cutscenes.Subsystems
{
    public class TrainCutsceneSubsystem : BaseCutsceneSubsystem, ITrainCutsceneSubsystem
    {
        private const float WAIT_FOR_TRAIN_CHECK_FREQUENCY = 0.5f;

        [Inject]
        public ITrainSystemService TrainSystemService { get; private set; }


        private WaitForSeconds _waitForCheckTrain;
        /// <summary>
        /// Set true when a waited move starts, and cleared only by OnTrainSystemAnimating when an
        /// Idle update arrives.
        /// </summary>
        private bool _trainIsMoving;
        
        
        public override GeneralCutsceneActionType CutsceneSubsystemType => GeneralCutsceneActionType.TrainAction;


        protected override void OnSubsystemInitialized()
        {
            // Built once here so the polling loop reuses one wait object instead of creating one
            // on every check.
            _waitForCheckTrain = new WaitForSeconds(WAIT_FOR_TRAIN_CHECK_FREQUENCY);
            
            base.OnSubsystemInitialized();
        }

        public override IEnumerator HandleCutsceneAction(CutsceneActionBase action)
        {
            if (!(action is TrainCutsceneAction trainAction) || IsWorking)
            {
                yield break;
            }

            yield return HandleTrainAction(trainAction);
        }

        private IEnumerator HandleTrainAction(TrainCutsceneAction trainAction)
        {
            IsWorking = true;

            // Action types other than the two below dispatch nothing, but they still pass through
            // the IsWorking set and clear.
            switch (trainAction.TrainActionType)
            {
                case TrainCutsceneActionType.ArriveLocal:
                    yield return HandleTrainMoveAction(trainAction.ShouldWait, () =>
                    {
                        TrainSystemService.TrainEnterLocalBoardStation.Dispatch();
                    });
                    break;

                case TrainCutsceneActionType.DepartLocal:
                    yield return HandleTrainMoveAction(trainAction.ShouldWait, () =>
                    {
                        TrainSystemService.FinallyDepartTrainFromLocalBoard.Dispatch();
                    });
                    break;
            }

            IsWorking = false;
        }

        private IEnumerator HandleTrainMoveAction(bool shouldWait, System.Action dispatchMoveSignal)
        {
            if (shouldWait)
            {
                // The listener is registered only for waited moves, and OnTrainSystemAnimating
                // removes it again once the train is idle.
                TrainSystemService.TrainSystemAnimatingSignal.AddListener(OnTrainSystemAnimating);
            }

            // When no wait is requested, the signal is fired and the coroutine returns right away.
            dispatchMoveSignal?.SafeInvoke();

            if (!shouldWait)
            {
                yield break;
            }

            _trainIsMoving = true;

            // Rechecks the flag every WAIT_FOR_TRAIN_CHECK_FREQUENCY (0.5 s), so the action can
            // finish up to half a second after the train goes idle.
            while (_trainIsMoving)
            {
                yield return _waitForCheckTrain;
            }
        }

        private void OnTrainSystemAnimating(TrainMovementData movementData)
        {
            // Any mode other than Idle keeps the coroutine polling and leaves the listener
            // attached.
            if (movementData.TrainMode != TrainModeType.Idle)
            {
                return;
            }

            _trainIsMoving = false;
            TrainSystemService.TrainSystemAnimatingSignal.RemoveListener(OnTrainSystemAnimating);
        }
    }
}
