/*
 * Runs a mini game round as a chain of Unity coroutines. Init must be called first: it takes
 * connections and values from the export data, sets up the camera, UI, optional collectable and
 * enemy, and starts the timer. StartMiniGame raises the difficulty iteration and runs Process.
 * Process zooms the camera in, plays the configured scenarios in a fixed order around the UI
 * input, picks the high or low branch, checks the target, zooms out, dispatches reward signals and
 * then calls the completion callback. A scenario is a list of items that either fire animator
 * triggers or call private functions chosen by name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BoardKings;
using BoardKings.GameCamera;
using BoardKings.LayoutGame;
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.UI;


namespace MiniGames
{
    
    public class MiniGameManager : MonoBehaviour
    {
        
        public MiniGameDataConnections Connections;
        public MiniGameDataValues Values;
        public LayoutGameCameraDriver Cam;
        public MiniGameEnemy Enemy;
        public MiniGameChooseOneManager ChooseManager;
        public float _inputResult;
        /// <summary>
        /// Set by IsGameTargetReached for the ReachProgression target type. Once it is true,
        /// StartMiniGame runs another round only if the enemy is replayable, and it clears the flag
        /// first.
        /// </summary>
        public bool IsTargetReached;
        
        /// <summary>
        /// Dispatched with RewardCameraPoint after every target check and before the camera outro,
        /// whether the round was won or not.
        /// </summary>
        public Signal<Transform> OnPrepareForReward = new Signal<Transform>();
        /// <summary>
        /// Dispatched with Reward_AtoB_Point after the outro, and only when Values.Reward is not
        /// zero.
        /// </summary>
        public Signal<Transform> OnGameFinishedReward = new Signal<Transform>();

        private ILayoutGameUIDispalyer _ui;
        private Action _onGameTargetReached;
		
        private UiTimerData _timerData; 
        private CollectableObject _collectable;
        /// <summary>
        /// Input outcome of the current round, cached after the UI activates. It selects the high
        /// or low scenario and is also read by ApplyDamage and SwitchLowHighObject.
        /// </summary>
        private bool _isResultHigh;

        /// <summary>
        /// Non-null while the creation scenario is playing. Process waits on it, and
        /// ProcessSingleScenario sets it back to null when the scenario ends.
        /// </summary>
        private Coroutine _creationRoutine;

        public void Init(MiniGameExportData data, ILayoutGameUIDispalyer ui, ICameraTransitioner cameraTransitioner, Action onGameTargetReached = null, bool showUi = true)
        {
			Connections = data.Connections;
			Values = data.Values;
			            
            _ui = ui;
            _onGameTargetReached = onGameTargetReached;
            
            Cam.Init(Connections.Camera, cameraTransitioner);
            _ui.Init(Connections, Values, ChooseManager);

            // The collectable component is added only when a reward object is connected. Later
            // code checks the same connection before using _collectable, which stays null
            // otherwise.
            if (Connections.CollectableReward != null)
            {
                _collectable = Connections.CollectableReward.AddComponent<CollectableObject>();
                _collectable.Init(null);
            }
            
            // Progress is shown only when the caller wants UI, the enemy data asks for progress
            // and a progress anchor is connected; in every other case it is hidden explicitly.
            if (showUi && Values.TargetData.EnemyData.UiData.ProgressData.HaveProgress && Connections.UiPointProgress != null)
            {
                _ui.InitProgress(Values.TargetData.EnemyData);
            }
            else
            {
                _ui.HideProgress();
            }
            Enemy.Init(Values.TargetData.EnemyData, _ui.ShowDamage);
            // UiTimerData is a class, so this is the same object the enemy data holds. When
            // TimerCompleteSequence resets SecondsTillRefresh, SetupTimer reads the new value
            // through Values.
            _timerData = Values.TargetData.EnemyData.UiData.TimerData;
            SetupTimer();
        }

        public void PlayCreationSequence()
        {
            // Does nothing when no creation scenario is connected, so Process then has nothing to
            // wait for.
            if (Connections.ScenarioOnCreation == null)
            {
                return;
            }
            _creationRoutine = StartCoroutine(ProcessSingleScenario(Connections.ScenarioOnCreation));
        }


        public void StartMiniGame(Action onComplete = null)
        {
            StartCoroutine(StartMiniGameProcess(onComplete));
        }

        private IEnumerator StartMiniGameProcess(Action onComplete)
        {
            // Incremented on each start, before the branch checks below. A configured value of 0
            // becomes 1 on the first start, which is the iteration where the difficulty value
            // equals Min.
            Values.UiData.DifficultyData.CurrentIteration++; 
            
            if (Connections.CollectableReward != null)
            {
                _collectable.ResetTrigger();
            }
            
            // A round that has not been won runs right away. A won round runs again only if the
            // enemy is replayable, after the flag, enemy and progress are reset and the replay
            // scenario has played. Otherwise no round starts and onComplete is never called.
            if (!IsTargetReached)
            {
                StartCoroutine(Process(onComplete));
            }
            else if (Values.TargetData.EnemyData.RePlayData.IsRePlayable)
            {
                IsTargetReached = false;
                Enemy.Reset();
                _ui.ResetProgress();
                yield return StartCoroutine(PlayScenarioSequence(Connections.ScenarioOnStartNextIterationInReplayableGame));
                StartCoroutine(Process(onComplete));
            }
        }
        

        private IEnumerator Process(Action onComplete = null)
        {
            // The camera intro finishes before the raycaster is enabled.
            yield return Cam.Intro();
            Cam.Raycaster.enabled = true;

            // Waits for a creation scenario that is still running from PlayCreationSequence, so
            // the start scenario does not overlap it.
            if (_creationRoutine != null)
            {
                yield return _creationRoutine;
            }

            yield return StartCoroutine(PlayScenarioSequence(Connections.ScenarioOnStart));
            
            // The UI's Activate coroutine covers the player input. Its high or low outcome is read
            // once here, before any scenario that depends on it.
            yield return StartCoroutine(_ui.Activate());
            _isResultHigh = _ui.IsResultHigh();

            yield return StartCoroutine(PlayScenarioSequence(Connections.ScenarioOnInputResulRecived));
            Scenario choosenScenario = ChooseScenarioBySesionResult(_isResultHigh);
            yield return StartCoroutine(PlayScenarioSequence(choosenScenario));

            // On a win, the deprecated fatal-hit scenario still plays before the target-reached
            // scenario. The collect step runs only when a reward object is connected, and it waits
            // until the object is collected.
            if (IsGameTargetReached())
            {
                yield return StartCoroutine(PlayScenarioSequence(Connections.ScenarioOnFatalHit));
                yield return StartCoroutine(PlayScenarioSequence(Connections.ScenarioOnGameTargetReached));
                
                if (Connections.CollectableReward != null)
                {
                    yield return StartCoroutine(_collectable.WaitToCollect());
                    yield return StartCoroutine(PlayScenarioSequence(Connections.ScenarioOnCollect));
                }
            }
            else
            {
                yield return StartCoroutine(PlayScenarioSequence(Connections.ScenarioOnNonFatalHit));
            }
            
            OnPrepareForReward.Dispatch(Connections.RewardCameraPoint);
            
            yield return Cam.Outro();

            // The completion callback below runs whether or not there is a reward.
            if (HasReward())
            {
                OnGameFinishedReward.Dispatch(Connections.Reward_AtoB_Point);
                yield return StartCoroutine(PlayScenarioSequence(Connections.ScenarioOnFinalReward));
            }
            
            ActivateCallBack(onComplete);
        }

        private IEnumerator ProcessSingleScenario(Scenario scenario)
        {
            yield return StartCoroutine(PlayScenarioSequence(scenario));
            // Marks the creation sequence as finished for Process.
            _creationRoutine = null;
        }




        /// <summary>
        /// Turns a raw UI value into success or failure. PointerDistance succeeds when the absolute
        /// value is below SuccessPrecision: with the default 0.1, both 0.05 and -0.05 pass and 0.1
        /// fails. ChooseOne succeeds only on exactly 1. Any other processing type gives false.
        /// </summary>
        private bool ProcessInputResult(float inputResult)
        {
            switch (Values.UiData.ProcessingType)
            {
                case MiniGameUiProcessingType.PointerDistance:
                    if (Mathf.Abs(inputResult) < Values.UiData.IndicatorData.SuccessPrecision)
                    {
                        return true;
                    }

                    break;
                case MiniGameUiProcessingType.ChooseOne:
                    if (inputResult == 1f)
                    {
                        return true;
                    }
                    break;
            }

            return false;
        }

        private Scenario ChooseScenarioBySesionResult(bool isSesionResultIsHigh)
        {
            if (isSesionResultIsHigh)
            {
                return Connections.ScenarioOnHighResalt;
            }
            return Connections.ScenarioOnLowResalt;
        }


        private bool HasReward()
        {
            return !Values.Reward.IsZero;
        }
        
        
        /// <summary>
        /// OnHighResultGameTargetReached wins on any high result. ReachProgression wins once the
        /// enemy reports that its progression is reached, and it also sets IsTargetReached, which
        /// controls replays. Other target types never win here.
        /// </summary>
        private bool IsGameTargetReached()
        {
            switch (Values.TargetData.TargetType)
            {
                case MiniGameTargetType.OnHighResultGameTargetReached:
                    if (_isResultHigh)
                    {
                        return true;
                    }                  
                    break;
                case MiniGameTargetType.ReachProgression:
                    if (Enemy.ProgressionReached)
                    {
                        IsTargetReached = true;
                        return true;
                    }
                    break;
            }

            return false;
        }


        /// <summary>
        /// Runs the scenario items in list order. Animation items fire a trigger and, unless
        /// PlayParalel is set, wait for the clip length plus Value. Function items are dispatched
        /// on Name, and among them only Wait takes time. Other item types and unknown names are
        /// skipped without error.
        /// </summary>
        private IEnumerator PlayScenarioSequence(Scenario scenario)
        {
            foreach (var item in scenario.Items)
            {
                switch (item.Type)
                {
                    case ActionItemType.Aniamtion:
                        yield return StartCoroutine(MiniGameHelper.ActivateTrigger(item.Anim, item.Name, item.PlayParalel, item.Value));
                        break;
                    case ActionItemType.Function:
                        // Names must match these strings exactly, including case.
                        switch (item.Name)
                        {
                            case "ApplyDamage":
                                ApplyDamage(item);
                                break;

                            case "Reset":
                                Reset(item);
                                break;

                            case "UpdateProgress":
                                UpdateProgress(item);
                                break;
                            case "UpdateTimer":
                                UpdateTimer(item);
                                break;
                            case "DecreaseProgression":
                                DecreaseProgression(item);
                                break;
                            case "Wait":
                                yield return StartCoroutine(Wait(item));
                                break;
                            case "SwitchLowHighObject":
                                // Uses the cached round result and the connected switchable pair,
                                // not the item's own fields.
                                SwitchLowHighObject(_isResultHigh, Connections.SwitchableObjectData);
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

            // The final frame wait means even an empty scenario takes one frame.
            yield return null;
        }


        public void OnInputSucces(float uiResult)
        {
            _inputResult = uiResult;
        }

        private void ActivateCallBack(Action action)
        {
            if (action != null) action();
        }

        private void OnTimerComplete()
        {
            StartCoroutine(TimerCompleteSequence());
        }

        /// <summary>
        /// Runs when the UI timer fires. It plays the timer scenario, refills SecondsTillRefresh
        /// from SecondsRefreshTotal and re-arms the timer, so the cycle repeats until SetupTimer
        /// resets it instead.
        /// </summary>
        private IEnumerator TimerCompleteSequence()
        {
            yield return StartCoroutine(PlayScenarioSequence(Connections.ScenarioOnTimerComplete));
            _timerData.SecondsTillRefresh = _timerData.SecondsRefreshTotal;
            SetupTimer();
        }

        /// <summary>
        /// The timer is cleared when the enemy's progression is reached, when the enemy has no
        /// progression, or when the timer is off. Otherwise the UI counts down SecondsTillRefresh
        /// and calls OnTimerComplete at the end.
        /// </summary>
        private void SetupTimer()
        {
            if (Enemy.ProgressionReached || Enemy.ProgressionNone || !_timerData.HaveTimer)
            {
                _ui.ResetTimer();
            }
            else
            {
                _ui.SetupTimer(Values.TargetData.EnemyData.UiData.TimerData.SecondsTillRefresh, OnTimerComplete);
            }
        }



        private void HideUi()
        {
            _ui.Hide();
        }

        private void ShowUi()
        {
            _ui.Show();
        }


        /// <summary>
        /// Items without an Animator are skipped. A float parameter takes the item's Value, unless
        /// the source is InnerValue with EnemyProgressNormalized, which uses the enemy's normalized
        /// progress instead. A bool parameter takes ValueBool. Other parameter types are ignored.
        /// </summary>
        private void SetAnimatorParameter(ActionItem item)
        {
            if (item.Anim == null)
            {
                return;
            }
            switch (item.ParameterType)
            {
                case AnimatorParameterType.Float:
                    float valueFloat = item.Value;
                    if (item.SourceType == ValueSourceType.InnerValue)
                    {
                        switch (item.ValueType)
                        {
                            case InnerValueType.EnemyProgressNormalized:
                                valueFloat = Enemy.ProgressionNormalizedValue;
                                break;
                        }
                    }
                    item.Anim.SetFloat(item.ParameterName, valueFloat);
                    break;
                case AnimatorParameterType.Bool:
                    item.Anim.SetBool(item.ParameterName, item.ValueBool);
                    break;
            }
        }



        private void Reset(ActionItem item)
        {
        }


        private void UpdateTimer(ActionItem item)
        {
        }

        /// <summary>
        /// Sends the enemy's current progression data to the UI.
        /// </summary>
        private void UpdateProgress(ActionItem item)
        {
            _ui.SetProgress(Enemy.Data.ProgressionData);
        }

        private void DecreaseProgression(ActionItem item)
        {
            Enemy.DecreaseProgression();
        }

        /// <summary>
        /// The damage depends on the cached high or low result. The timer is checked again
        /// afterwards, so an enemy whose progression is now reached has its timer reset.
        /// </summary>
        private void ApplyDamage(ActionItem item)
        {
            Enemy.ApplyDamage(_isResultHigh);
            SetupTimer();
        }

        private IEnumerator Wait(ActionItem item)
        {
            // WaitForSeconds uses scaled time, so Time.timeScale stretches or shrinks this wait.
            yield return new WaitForSeconds(item.Value);
        }

        private void SwitchLowHighObject(bool isHighResult, MiniGameSwitchableObjectData switchable)
        {
            if (switchable != null) switchable.Switch(isHighResult);
        }


        public void Dispose()
        {
            // Cleaning the choose-one manager is the only teardown this method does.
            ChooseManager.Clean();
        }
        
    }
}
