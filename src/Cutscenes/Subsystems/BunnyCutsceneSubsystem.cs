/*
 * Carries out bunny cutscene steps by forwarding them to the quest bunnies displayer borrowed from
 * the display manager. A switch on the action's bunny type picks a handler. Spawn, stop,
 * visibility and animate calls are fire and forget, while move, jump and talk calls return a
 * promise. When an action asks to wait, WaitForBunny polls a flag every half second until that
 * promise settles, which holds back the cutscene's next step.
 */
using BoardKings.Cutscenes.Action;
using BoardKings.Game.DisplayManager;
using BoardKings.QuestBunnies;
using RSG;
using System.Collections;
using UnityEngine;

namespace BoardKings.Cutscenes.Subsystems
{
    public class BunnyCutsceneSubsystem : BaseCutsceneSubsystem, IBunnyCutsceneSubsystem, IDisplayBorrower
    {
        #region Const Props
        private const float BUNNY_ACTION_CHECK_FREQUENCY = 0.5f;
        #endregion

        #region Dependencies
        [Inject]
        public IDisplayManager DisplayManager { get; private set; }
        #endregion

        /// <summary>
        /// This is created once in OnSubsystemInitialized and reused for every poll, so it stays
        /// null if Initialize was never called.
        /// </summary>
        private WaitForSeconds _waitForBunny;
        /// <summary>
        /// The promise's Finally callback clears this flag, and the polling loop in WaitForBunny
        /// watches it.
        /// </summary>
        private bool _isBunnyActionRunning;

        public override GeneralCutsceneActionType CutsceneSubsystemType
            => GeneralCutsceneActionType.BunnyAction;

        protected override void OnSubsystemInitialized()
        {
            _waitForBunny = new WaitForSeconds(BUNNY_ACTION_CHECK_FREQUENCY);
            base.OnSubsystemInitialized();
        }

        public override IEnumerator HandleCutsceneAction(CutsceneActionBase action)
        {
            // A non-bunny action, or any action arriving while IsWorking is set, ends at once
            // without error, and CutsceneSystem simply moves on.
            if (action is not BunnyCutsceneActionBase bunnyAction || IsWorking)
            {
                yield break;
            }

            yield return HandleBunnyAction(bunnyAction);
        }

        private IEnumerator HandleBunnyAction(BunnyCutsceneActionBase bunnyAction)
        {
            // IsWorking is set before the switch and cleared after it, so it stays true while a
            // waited move or talk is in progress.
            IsWorking = true;

            // Any type without a case here ends the action with no effect.
            switch (bunnyAction.BunnyActionType)
            {
                case BunnyActionType.Spawn:
                    HandleSpawnBunny(bunnyAction);
                    break;

                case BunnyActionType.StopMovement:
                    HandleBunnyStopMovement(bunnyAction);
                    break;

                case BunnyActionType.MoveToPosition:
                case BunnyActionType.JumpToPosition:
                    // Walking and jumping share one handler, which reads BunnyActionType again to
                    // choose the displayer call.
                    yield return HandleSimpleMoveAction(bunnyAction);
                    break;

                case BunnyActionType.MoveToBunny:
                case BunnyActionType.JumpToBunny:
                    yield return HandleMoveToBunnyAction(bunnyAction);
                    break;

                case BunnyActionType.Talk:
                    yield return HandleBunnyTalkAction(bunnyAction);
                    break;

                case BunnyActionType.ToggleVisibility:
                    HandleBunnyVisibilityAction(bunnyAction);
                    break;

                case BunnyActionType.Animate:
                    HandleBunnyAnimateAction(bunnyAction);
                    break;
            }

            IsWorking = false;
        }

        private void HandleSpawnBunny(BunnyCutsceneActionBase bunnyAction)
        {
            // Each handler re-checks the concrete class, so an action whose type value and class
            // disagree is ignored.
            if (bunnyAction is not SpawnBunnyCutsceneAction spawnAction)
            {
                return;
            }

            DisplayManager.UseDisplayer<IQuestBunniesDisplayer>(this, displayer =>
            {
                displayer.SpawnBunnyAtLocation(spawnAction.Actor, spawnAction.Position, spawnAction.Rotation);
            });
        }

        private void HandleBunnyStopMovement(BunnyCutsceneActionBase bunnyAction)
        {
            if (bunnyAction is not StopBunnyMovementCutsceneAction stopAction)
            {
                return;
            }

            DisplayManager.UseDisplayer<IQuestBunniesDisplayer>(this, displayer =>
            {
                displayer.StopBunnyMovement(stopAction.Actor);
            });
        }

        private IEnumerator HandleSimpleMoveAction(BunnyCutsceneActionBase bunnyAction)
        {
            if (bunnyAction is not MoveBunnyToLocationCutsceneAction moveAction)
            {
                yield break;
            }

            // If the display manager has not invoked the callback by the time the wait runs, this
            // is still null and WaitForBunny returns at once.
            IPromise bunnyPromise = null;
            DisplayManager.UseDisplayer<IQuestBunniesDisplayer>(this, displayer =>
            {
                if (moveAction.BunnyActionType == BunnyActionType.JumpToPosition)
                {
                    // Only the jump form passes JumpDuration, and a null duration is handed to the
                    // displayer unchanged.
                    bunnyPromise = displayer.JumpBunnyToLocation(moveAction.Actor, moveAction.Location, moveAction.Rotation, moveAction.JumpDuration, moveAction.StartingPoint);
                }
                else
                {
                    bunnyPromise = displayer.MoveBunnyToLocation(moveAction.Actor, moveAction.Location, moveAction.Rotation, moveAction.StartingPoint);
                }

                // The hide is chained on the promise, so it happens after the move ends even when
                // the cutscene does not wait for it.
                if (moveAction.HideOnEnd)
                {
                    bunnyPromise.Then(() => displayer.ShowHideBunny(moveAction.Actor, false));
                }
            });

            // Without waiting, the next cutscene step may start while the bunny is still moving.
            if (!moveAction.ShouldWait)
            {
                yield break;
            }

            yield return WaitForBunny(bunnyPromise);
        }

        private IEnumerator HandleMoveToBunnyAction(BunnyCutsceneActionBase bunnyAction)
        {
            if (bunnyAction is not MoveBunnyToBunnyCutsceneAction moveAction)
            {
                yield break;
            }

            IPromise bunnyPromise = null;
            DisplayManager.UseDisplayer<IQuestBunniesDisplayer>(this, displayer =>
            {
                // This follows the same structure as HandleSimpleMoveAction, but also passes the
                // other bunny, the approach direction and the distance.
                if (moveAction.BunnyActionType == BunnyActionType.JumpToBunny)
                {
                    bunnyPromise = displayer.JumpBunnyToBunny(moveAction.Actor, moveAction.OtherBunny, moveAction.FromDirection, moveAction.BunnyDistance, moveAction.JumpDuration, moveAction.StartingPoint);
                }
                else
                {
                    bunnyPromise = displayer.MoveBunnyToBunny(moveAction.Actor, moveAction.OtherBunny, moveAction.FromDirection, moveAction.BunnyDistance, moveAction.StartingPoint);
                }

                if (moveAction.HideOnEnd)
                {
                    bunnyPromise.Then(() => displayer.ShowHideBunny(moveAction.Actor, false));
                }
            });

            if (!moveAction.ShouldWait)
            {
                yield break;
            }

            yield return WaitForBunny(bunnyPromise);
        }

        private IEnumerator HandleBunnyTalkAction(BunnyCutsceneActionBase bunnyAction)
        {
            if (bunnyAction is not BunnyTalkCutsceneAction talkAction)
            {
                yield break;
            }

            IPromise bunnyPromise = null;
            DisplayManager.UseDisplayer<IQuestBunniesDisplayer>(this, displayer =>
            {
                // The returned promise is what the wait below tracks.
                bunnyPromise = displayer.BunnyTalk(talkAction.Actor, talkAction.MayorChatType);
            });

            if (!talkAction.ShouldWait)
            {
                yield break;
            }

            yield return WaitForBunny(bunnyPromise);
        }

        private void HandleBunnyVisibilityAction(BunnyCutsceneActionBase bunnyAction)
        {
            if (bunnyAction is not HideShowBunnyCutsceneAction visibilityAction)
            {
                return;
            }

            DisplayManager.UseDisplayer<IQuestBunniesDisplayer>(this, displayer =>
            {
                displayer.ShowHideBunny(visibilityAction.Actor, visibilityAction.Show);
            });
        }

        private void HandleBunnyAnimateAction(BunnyCutsceneActionBase bunnyAction)
        {
            // AnimationType is passed through and no promise is kept, so this step never waits.
            if (bunnyAction is not AnimateBunnyCutsceneAction animationAction)
            {
                return;
            }

            DisplayManager.UseDisplayer<IQuestBunniesDisplayer>(this, displayer =>
            {
                displayer.AnimateBunny(animationAction.Actor, animationAction.AnimationType);
            });
        }

        private IEnumerator WaitForBunny(IPromise bunnyPromise)
        {
            // A null promise, as when no displayer call was made, means there is nothing to wait
            // for.
            if (bunnyPromise == null)
            {
                yield break;
            }

            // The flag is set before Finally is attached, and Finally runs on rejection as well as
            // resolution, so a failed move also releases the wait. If the callback runs straight
            // away for an already settled promise, the loop below never yields.
            _isBunnyActionRunning = true;
            bunnyPromise.Finally(() =>
            {
                _isBunnyActionRunning = false;
            });
            // This can wait up to one extra interval: with a 0.5 second poll, a promise that
            // settles at 1.2 seconds is only seen at the 1.5 second check.
            while (_isBunnyActionRunning)
            {
                yield return _waitForBunny;
            }
        }
    }
}
