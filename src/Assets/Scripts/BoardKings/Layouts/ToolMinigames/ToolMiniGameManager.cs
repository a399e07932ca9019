/*
 * Runs one tool mini-game round as a chain of coroutines. Init wires up the camera, UI, server,
 * enemy, an optional collectable and a not-available marker object, and it must run before
 * StartMiniGame. Each start bumps Iteration and runs Process, which plays the camera intro and
 * scripted scenarios, waits for player input, then branches on whether the game target was reached
 * before the outro and the completion callback. Scenarios are item lists that PlayScenarioSequence
 * plays one after another, either firing animator triggers or dispatching by name to small
 * coroutines. The player's result is kept in _inputResult, written by the UI callback and read by
 * later scenarios and by the target check.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MiniGames;
using UnityEngine;

namespace BoardKings.Layouts.Tool.MiniGames
{
    public class ToolMiniGameManager : MonoBehaviour
    {
        public MiniGameDataConnections Connections;
        public MiniGameDataValues Values;

        public ToolMiniGameCamera Cam;
        public ToolMiniGameEnemy Enemy;

        /// <summary>
        /// Last result reported by the UI through OnInputSucces; ApplyDamage, SwitchLowHighObject,
        /// the high/low scenario choice and the OnHighResult target check all read it, so it keeps
        /// its old value until the next input arrives.
        /// </summary>
        public bool _inputResult;
        /// <summary>
        /// Only the ReachProgression branch of IsGameTargetReached sets this to true; once it is
        /// true, StartMiniGame plays again only if the enemy data is replayable.
        /// </summary>
        public bool IsTargetReached;

        /// <summary>
        /// Counts StartMiniGame calls, including calls that end up doing nothing; it is passed to
        /// the UI so indicators can scale their difficulty.
        /// </summary>
        public int Iteration;

        private Camera _mainCamera;
        private ToolMiniGameUiManager _ui;
        private Action _onGameTargetReached;
        private CollectableObject _collectable;
        private ToolMiniGameServer _server;

        private MiniGameExportData _data;

        private GameObject _notAvailableStateGO;

        public void Init(MiniGameExportData data, MiniGameDataValues values, Camera mainCamera,
            ToolMiniGameUiManager ui, Action onGameTargetReached = null)
        {
            print("INIT MINI GAME");
            _data = data;
            Connections = _data.Connections;

            // The marker is parented to IdleObjectPoint and immediately sent a Hide trigger, and
            // Process sends Show when the target is reached; ToggleIdleObject needs an Animator on
            // this prefab.
            _notAvailableStateGO = Instantiate(_data.NotAvailableState, Connections.IdleObjectPoint.position, Quaternion.identity, Connections.IdleObjectPoint);
            StartCoroutine(ToggleIdleObject(false));
            Values = values;
            _mainCamera = mainCamera;
            _ui = ui;
            _onGameTargetReached = onGameTargetReached;

            Cam.Init(_mainCamera, Connections.Camera, Connections.TransitionLookAtPoint);
            // Must run before InitEnemyUi below, which reads the connections and values stored by
            // this call.
            _ui.Init(Connections, Values);

            // The server is found in the scene rather than through its Instance field; it must be
            // initialised before the UI asks it to judge a pointer result.
            _server = FindObjectOfType<ToolMiniGameServer>();
            _server.Init(Values);

            if (Connections.CollectableReward != null)
            {
                // The CollectableObject is added to the reward object at runtime and is used only
                // while CollectableReward is non-null.
                _collectable = Connections.CollectableReward.AddComponent<CollectableObject>();
                _collectable.Init();
            }

            // The enemy UI receives OnTimerComplete so that its timer can start the timer-complete
            // scenario.
            _ui.InitEnemyUi(Values.TargetData.EnemyData, OnTimerComplete);
            Enemy.Init(Values.TargetData.EnemyData);
        }

        public void StartMiniGame(Action onComplete = null)
        {
            StartCoroutine(StartMiniGameProcess(onComplete));
        }

        /// <summary>
        /// Iteration is bumped before the branch. If the target is already reached and the enemy is
        /// not replayable, nothing else runs and onComplete is never invoked. In the replayable
        /// case, the target flag, the enemy and the progress UI are reset, and the next-iteration
        /// scenario finishes before Process starts.
        /// </summary>
        IEnumerator StartMiniGameProcess(Action onComplete)
        {
            Iteration++;

            if (Connections.CollectableReward != null)
            {
                _collectable.ResetTrigger();
            }

            if (!IsTargetReached)
            {
                // Process is started but not awaited, so this coroutine ends while the round is
                // still running; completion is reported only through onComplete.
                StartCoroutine(Process(onComplete));
            }
            else
            {
                if (Values.TargetData.EnemyData.RePlayData.IsRePlayable)
                {
                    IsTargetReached = false;
                    Enemy.Reset();
                    _ui.ResetProgress();
                    yield return StartCoroutine(PlayScenarioSequence(Connections.ScenarioOnStartNextIterationInReplayableGame));
                    StartCoroutine(Process(onComplete));
                }
            }
        }

        /// <summary>
        /// Runs one round in a fixed order: intro, start scenario, input, input-received scenario,
        /// then the high or low scenario chosen from _inputResult. The target check comes after
        /// those scenarios, so any ApplyDamage item in them has already changed the enemy's
        /// progression. FinalReward plays only after the camera outro, and onComplete fires last on
        /// both branches.
        /// </summary>
        IEnumerator Process(Action onComplete = null)
        {
            yield return StartCoroutine(Cam.Intro());

            yield return StartCoroutine(PlayScenarioSequence(Connections.ScenarioOnStart));


            yield return StartCoroutine(ActivateInput());

            yield return StartCoroutine(PlayScenarioSequence(Connections.ScenarioOnInputResulRecived));

            yield return StartCoroutine(PlayScenarioSequence(ChooseScenarioBySesionResult(_inputResult)));

            // Evaluated once and reused after the outro, so the FinalReward branch matches the
            // branch taken here.
            var isGameTargetReached = IsGameTargetReached();
            if (isGameTargetReached)
            {
                yield return StartCoroutine(PlayScenarioSequence(Connections.ScenarioOnFatalHit));
                yield return StartCoroutine(PlayScenarioSequence(Connections.ScenarioOnGameTargetReached));

                if (Connections.CollectableReward != null)
                {
                    yield return StartCoroutine(_collectable.WaitToCollect());
                    yield return StartCoroutine(PlayScenarioSequence(Connections.ScenarioOnCollect));
                }

                yield return StartCoroutine(ToggleIdleObject(true));
            }
            else
            {
                yield return StartCoroutine(PlayScenarioSequence(Connections.ScenarioOnNonFatalHit));
            }

            yield return StartCoroutine(Cam.Outro());

            if (isGameTargetReached)
            {
                yield return StartCoroutine(PlayScenarioSequence(Connections.ScenarioOnFinalReward));
            }

            ActivateCallBack(onComplete);
        }

        IEnumerator ActivateInput()
        {
            yield return StartCoroutine(_ui.Activate(Iteration, OnInputSucces));
        }

        Scenario ChooseScenarioBySesionResult(bool isSesionResultIsHigh)
        {
            if (isSesionResultIsHigh)
            {
                return Connections.ScenarioOnHighResalt;
            }

            return Connections.ScenarioOnLowResalt;
        }

        /// <summary>
        /// OnHighResultGameTargetReached returns true on a high input without setting
        /// IsTargetReached, so the next start plays a full round again. ReachProgression latches
        /// IsTargetReached. Any other target type returns false.
        /// </summary>
        bool IsGameTargetReached()
        {
            switch (Values.TargetData.TargetType)
            {
                case MiniGameTargetType.OnHighResultGameTargetReached:
                    if (_inputResult)
                        return true;
                    break;
                case MiniGameTargetType.ReachProgression:
                    if (Enemy.IsProgressionReached())
                    {
                        print("IS PROGRESSION REACHED!!!!");
                        IsTargetReached = true;
                        return true;
                    }

                    break;
            }

            return false;
        }

        /// <summary>
        /// Items play strictly in order, each awaited before the next. Function items are matched
        /// by exact Name, and an unmatched name or any type other than Anim and Function is skipped
        /// silently. HideUi, ShowUi and SetAnimatorParameter run synchronously, while the coroutine
        /// handlers each take at least one frame.
        /// </summary>
        IEnumerator PlayScenarioSequence(Scenario scenario)
        {
            foreach (var item in scenario.Items)
            {
                switch (item.Type)
                {
                    case ActionItemType.Anim:
                        yield return StartCoroutine(MiniGameHelper.ActivateTrigger(item.Anim, item.Name,
                            item.PlayParalel, item.Value));
                        break;
                    case ActionItemType.Function:
                        switch (item.Name)
                        {
                            case "ApplyDamage":
                                yield return StartCoroutine(ApplyDamage(item));
                                break;
                            case "Reset":
                                yield return StartCoroutine(Reset(item));
                                break;
                            case "UpdateProgress":
                                yield return StartCoroutine(UpdateProgress(item));
                                break;
                            case "UpdateTimer":
                                yield return StartCoroutine(UpdateTimer(item));
                                break;
                            case "DecreaseProgression":
                                yield return StartCoroutine(DecreaseProgression(item));
                                break;
                            case "Wait":
                                yield return StartCoroutine(Wait(item));
                                break;
                            case "SwitchLowHighObject":
                                // Switches on the stored input result, not on any value from the
                                // item.
                                yield return StartCoroutine(SwitchLowHighObject(_inputResult, Connections.SwitchableObjectData));
                                break;
                            case "HideUi":
                                HideUi();
                                break;
                            case "ShowUi":
                                ShowUi();
                                break;
                            case "SetAnimatorParameter":
                                SetAnimatorParameter(item);
                                break;

                        }

                        break;
                }
            }
        }

        public void OnInputSucces(bool uiResult)
        {
            _inputResult = uiResult;
        }

        void ActivateCallBack(Action action)
        {
            action?.Invoke();
        }

        /// <summary>
        /// Started independently of Process, so the timer scenario can run alongside a round that
        /// is in progress.
        /// </summary>
        void OnTimerComplete()
        {
            StartCoroutine(PlayScenarioSequence(Connections.ScenarioOnTimerComplete));
        }

        /// <summary>
        /// Float parameters default to item.Value; with an InnerValue source and
        /// ProgressNormalizedValue, the enemy's normalized progression replaces it. Bool parameters
        /// use ValueBool. Items without an Animator, and other parameter types, do nothing.
        /// </summary>
        void SetAnimatorParameter(ActionItem item)
        {
            if (item.Anim == null) return;
            switch (item.ParameterType)
            {
                case AnimatorParameterType.Float:
                    var normalizedValue = item.Value;
                    if (item.SourceType == ValueSourceType.InnerValue)
                    {
                        switch (item.ValueType)
                        {
                            case InnerValueType.ProgressNormalizedValue:
                                normalizedValue = Enemy.GetProgressionNormalizedValue();
                                break;
                        }
                    }

                    item.Anim.SetFloat(item.ParameterName, normalizedValue);
                    break;
                case AnimatorParameterType.Bool:
                    item.Anim.SetBool(item.ParameterName, item.ValueBool);
                    break;
            }
        }

        void HideUi()
        {
            _ui.Hide();
        }

        void ShowUi()
        {
            _ui.Show();
        }

        /// <summary>
        /// Reset and UpdateTimer only log and wait one frame; the item is not read.
        /// </summary>
        IEnumerator Reset(ActionItem item)
        {
            print("Reset");
            yield return null;
        }

        IEnumerator UpdateTimer(ActionItem item)
        {
            print("UpdateTimer");
            yield return null;
        }

        IEnumerator UpdateProgress(ActionItem item)
        {
            _ui.SetProgress(Enemy.GetProgressionNormalizedValue(), Enemy.GetProgressionValue());
            yield return null;
        }

        IEnumerator DecreaseProgression(ActionItem item)
        {
            print("DecreaseRpogression");
            Enemy.DecreaseProgression();
            yield return null;
        }

        /// <summary>
        /// Passes the input result to the enemy's damage logic. Once progression is reached the
        /// timer is reset; otherwise it is started again for the next input.
        /// </summary>
        IEnumerator ApplyDamage(ActionItem item)
        {
            Enemy.ApplyDamage(_inputResult);

            if (Enemy.IsProgressionReached())
            {
                _ui.ResetTimer();
            }
            else
            {
                _ui.StartTimer();
            }

            yield return null;
        }

        IEnumerator Wait(ActionItem item)
        {
            // item.Value is in seconds of scaled time.
            yield return new WaitForSeconds(item.Value);
        }

        IEnumerator SwitchLowHighObject(bool isHighResult, MiniGameSwitchableObjectData switchable)
        {
            if (switchable != null)
            {
                switchable.Switch(isHighResult);
            }

            yield return null;
        }

        /// <summary>
        /// Sends Show or Hide to the marker's Animator and waits one frame; the Animator is looked
        /// up on every call.
        /// </summary>
        IEnumerator ToggleIdleObject(bool isOn)
        {
            if (isOn)
            {
                _notAvailableStateGO.GetComponent<Animator>().SetTrigger("Show");
            }
            else
            {
                _notAvailableStateGO.GetComponent<Animator>().SetTrigger("Hide");
            }

            yield return null;
        }
    }
}
