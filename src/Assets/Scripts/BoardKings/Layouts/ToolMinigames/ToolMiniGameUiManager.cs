/*
 * Drives the mini-game's input UI and the enemy progress and timer UI for the manager. Init picks
 * an input mode from the processing type, either a pointer indicator from the holder or the
 * choose-one manager. It also stores the connections and values that InitEnemyUi and Activate rely
 * on, so it must run first. Activate shows the chosen input, waits for it to finish, turns it into
 * a bool and hands that to the callback; the other methods forward progress, timer and visibility
 * calls to the enemy UI.
 */
using BoardKings.LayoutGame;
using UnityEngine;
using System;
using System.Collections;
using MiniGames;
using BoardKings.Layouts.Tool.MiniGames;

namespace BoardKings.Layouts.Tool.MiniGames
{
    public class ToolMiniGameUiManager : MonoBehaviour
    {
        MiniGameDataConnections _connections;
        MiniGameDataValues _values;
        IUIToolIndicator _indicator;

        [SerializeField] private ToolUiIndicatorsHolder _indicatorsHolder;
        [SerializeField] private ToolMiniGameEnemyUi _enemyUi;
        [SerializeField] private ToolMiniGameChooseOneManager _chooseOneManager;

        public BoardKings.LayoutGame.MiniGameInputNew Input;

        public Canvas UiCanvas;
        public RectTransform UiCanvasRectTransform;

        public void Init(MiniGameDataConnections connections, MiniGameDataValues values)
        {
            this.gameObject.SetActive(true);
            _connections = connections;
            _values = values;

            // Every indicator is hidden first, so only the one InitIndicator returns for this
            // game's indicator type is set up and visible.
            _indicatorsHolder.HideAll();
            switch (_values.UiData.ProcessingType)
            {
                case MiniGameUiProcessingType.PointerDistance:
                    _indicator = _indicatorsHolder.InitIndicator(values.UiData.IndicatorData.Type);
                    if (_indicator != null)
                    {
                        _indicator.Init(_values.UiData.DifficultyData, _values.UiData.IndicatorData, Input);
                        _indicator.SetColors(_values.BackgroundColor, _values.TargetIconColor);
                        _indicator.SetUIData(_values.UiData);
                    }
                    else
                    {
                        Debug.LogError("Pointer Not Assigned !");
                    }

                    break;
                case MiniGameUiProcessingType.ChooseOne:
                    if (_chooseOneManager != null)
                    {
                        _chooseOneManager.Init(_connections);
                    }
                    else
                    {
                        Debug.LogError("Choose One Manager Not Assigned !");
                    }

                    break;
            }
        }


        public void SetProgress(float normalizedValue, float value)
        {
            _enemyUi.SetProgressValues(normalizedValue, value);
        }

        public void ResetProgress()
        {
            _enemyUi.ResetProgress();
        }

        /// <summary>
        /// The enemy UI is enabled only when progress or a timer is configured; otherwise it is
        /// deactivated and is never given the timer callback.
        /// </summary>
        public void InitEnemyUi(MiniGameEnemyData data, Action onTimerComplete)
        {
            if (data.UiData.ProgressData.HaveProgress || data.UiData.TimerData.HaveTimer)
            {
                _enemyUi.gameObject.SetActive(true);
                _enemyUi.Init(UiCanvas.scaleFactor, _connections.UiPointProgress, data, UiCanvasRectTransform,
                    _values, onTimerComplete);
            }
            else
            {
                _enemyUi.gameObject.SetActive(false);
            }
        }

        public void StartTimer()
        {
            _enemyUi.StartTimer();
        }

        public void ResetTimer()
        {
            _enemyUi.ResetTimer();
        }

        public void HideTimer()
        {
            if (_enemyUi != null)
            {
                _enemyUi.SetActive(false);
            }
        }

        /// <summary>
        /// Iteration is written to the server singleton before the indicator starts, because
        /// indicators read it to pick their speed. A pointer result is a distance judged by the
        /// server against its precision, while choose-one takes the manager's own result. Any other
        /// processing type reports false.
        /// </summary>
        public IEnumerator Activate(int iteration, Action<bool> onSuccess = null)
        {
            ToolMiniGameServer.Instance.Iteration = iteration;
            bool inputResult = false;
            switch (_values.UiData.ProcessingType)
            {
                case MiniGameUiProcessingType.PointerDistance:
                    if (_indicator != null) _indicator.Show();
                    yield return StartCoroutine(_indicator.Activate());
                    inputResult = FindObjectOfType<ToolMiniGameServer>()
                        .ProcessPointerIndicatorResult(_indicator.GetResult());
                    break;
                case MiniGameUiProcessingType.ChooseOne:
                    yield return StartCoroutine(_chooseOneManager.Activate());
                    inputResult = _chooseOneManager.GetResalt();
                    break;
            }

            onSuccess?.Invoke(inputResult);
        }

        /// <summary>
        /// Hide and Show affect only the enemy UI, not the input indicator.
        /// </summary>
        public void Hide()
        {
            if (_enemyUi != null)
            {
                _enemyUi.Hide();
            }
        }

        public void Show()
        {
            if (_enemyUi != null)
            {
                _enemyUi.Show();
            }
        }
    }
}
