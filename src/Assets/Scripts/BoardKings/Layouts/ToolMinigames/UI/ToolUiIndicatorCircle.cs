/*
 * A pulsing-circle input indicator: while active, the pointer's scale oscillates between 0 and 1.
 * When the input receiver reports success, the pulse stops and the distance between the pointer
 * and target scales becomes the result. Init must run before Activate to supply the receiver,
 * difficulty data and target scale, and the pulse speed is recomputed on each Activate from the
 * server's Iteration.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BoardKings.LayoutGame;
using MideRel.Extensions;
using MiniGames;
using UnityEngine.UI;

namespace BoardKings.Layouts.Tool.MiniGames
{
    public class ToolUiIndicatorCircle : BaseUiIndicator, IUIToolIndicator
    {
        float _result;
        bool _isHigh;
        MiniGameDificaltiProgression _difficultyProgressionData;
        BoardKings.LayoutGame.MiniGameInputNew _inputReciver;

        private float _speed = 3f;

        public override void Init(MiniGameDificaltiProgression difficultyProgressionData, MiniGameUiIndicatorData indicatorData,
            BoardKings.LayoutGame.MiniGameInputNew inputReciver, ILayoutGameCommunicator communicator = null)
        {
            _inputReciver = inputReciver;
            _difficultyProgressionData = difficultyProgressionData;
            SetTargetScale(indicatorData.TargetPointPosition);
        }

        public override void SetColors(Color backgroundColor, Color targetIconColor)
        {
            for (int i = 0; i < _backgroundColorables.Length; i++)
            {
                _backgroundColorables[i].color = backgroundColor;
            }

            _targetIconColorable.color = targetIconColor;
        }

        public override void SetUIData(MiniGameUiData data)
        {
            if (!data.MiniGameHitPointer.IsNull())
            {
                _pointerTexture.sprite = data.MiniGameHitPointer;
            }

            if (!data.UISystemScale.Equals(Vector2.zero))
            {
                transform.localScale = data.UISystemScale;
            }

            if (Mathf.Abs(data.OffsetY) > float.Epsilon)
            {
                GetComponent<RectTransform>().SetInsetAndSizeFromParentEdge(data.MiniGameUIEdge,
                    Mathf.Abs(data.OffsetY), 0);
            }
        }

        public void SetTargetScale(float value)
        {
            foreach (var _targetAsset in _targetAssets)
            {
                _targetAsset.localScale = Vector3.one * value;
            }
        }

        /// <summary>
        /// Speed moves linearly from Min to Max over the first MaxIterations rounds, then stays at
        /// Max. With MaxIterations 5, Iteration 1 gives Min, Iteration 3 gives t = 2/4 = 0.5, and
        /// Iteration 9 gives min(4, 8)/4 = 1, which is Max. Without difficulty data the previous
        /// speed is kept, initially 3.
        /// </summary>
        void SetValuesByIterationProgression()
        {
            if (_difficultyProgressionData == null) return;
            
            var curIteration = ToolMiniGameServer.Instance.Iteration - 1f;
            var maxIteration = _difficultyProgressionData.MaxIterations - 1f;
            _speed = Mathf.Lerp(_difficultyProgressionData.Min, _difficultyProgressionData.Max, Mathf.Min(maxIteration, curIteration) / maxIteration);
        }
        
        /// <summary>
        /// The UI manager starts this coroutine, so StopAllCoroutines here and in Stop only ends
        /// coroutines started on this indicator, such as Animation. Stopping the pulse freezes the
        /// pointer, so GetResult reads the scale at the moment of input; the indicator then stays
        /// visible for one second before hiding.
        /// </summary>
        public override IEnumerator Activate()
        {
            SetValuesByIterationProgression();
            
            StopAllCoroutines();
            Show();
            StartCoroutine(Animation());
            _inputReciver.gameObject.SetActive(true);
            yield return StartCoroutine(_inputReciver.WaitTillInputSuccess());
            _inputReciver.gameObject.SetActive(false);
            Stop();
            yield return new WaitForSeconds(1f);
            Hide();
        }

        public override void Show()
        {
            gameObject.SetActive(true);
        }

        public override void Hide()
        {
            gameObject.SetActive(false);
        }

        public IEnumerator Animation()
        {
            while (true)
            {
                // Uses the sine of absolute Time.time, so the phase depends on when the round
                // starts; the -1..1 range is mapped to 0..1.
                this._result = (Mathf.Sin(Time.time * _speed) * 0.5f) + 0.5f;
                _pointer.localScale = Vector3.one * this._result;

                yield return null;
            }
        }

        public override void Stop()
        {
            StopAllCoroutines();
        }

        /// <summary>
        /// Vector distance between the two localScale values: with uniform scales of 0.5 and 0.8 it
        /// is sqrt(3) × 0.3 ≈ 0.52.
        /// </summary>
        public float GetResult()
        {
            return (Vector3.Distance(_pointer.localScale, _targetPoint.localScale));
        }

        public bool IsResultHigh()
        {
            return _isHigh;
        }
    }
}
