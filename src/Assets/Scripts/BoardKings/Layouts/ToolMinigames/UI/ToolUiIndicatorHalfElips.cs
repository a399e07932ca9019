/*
 * A half-ellipse sweep indicator: the pointer travels back and forth along a 180° arc while
 * spinning. The result is how far its curve-mapped position lies from the target, with both
 * expressed as fractions of the arc. Positions come from rotating a shared pivot and reading
 * _pointerTargetPosition, so GetPos and GetPosNoCurve leave the pivot rotated. Activate works like
 * the circle indicator: it sets speed from the server Iteration, sweeps until the input receiver
 * succeeds, then freezes for a second before hiding.
 */
using System.Collections;
using UnityEngine;
using BoardKings.LayoutGame;
using MideRel.Extensions;
using MiniGames;

namespace BoardKings.Layouts.Tool.MiniGames
{
    public class ToolUiIndicatorHalfElips : BaseUiIndicator, IUIToolIndicator
    {
        [SerializeField] protected RectTransform _moveArea;
        [SerializeField] private RectTransform _pointerTargetPosition;
        [SerializeField] private RectTransform _pivotForRotation;
        [SerializeField] private AnimationCurve _curve;

        MiniGameDificaltiProgression _dificaltyProgressionData;
        BoardKings.LayoutGame.MiniGameInputNew _inputReciver;

        private float _curValue, _targetValue;
        [SerializeField] private float rounds = 5.5f;
        private float _speed = 1f;
        private float timeDumper = 0.6f;

        public override void Init(MiniGameDificaltiProgression dificaltyProgressionData, MiniGameUiIndicatorData indicatorData,
            BoardKings.LayoutGame.MiniGameInputNew inputReciver, ILayoutGameCommunicator communicator = null)
        {
            _inputReciver = inputReciver;
            _dificaltyProgressionData = dificaltyProgressionData;
            // The target is placed with a linear angle (value × 180°), and GetResult compares this
            // same value with the curve-mapped pointer value.
            _targetValue = indicatorData.TargetPointPosition;
            SetTargetPos(_targetValue);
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
            if(!data.MiniGameHitPointer.IsNull())
            {
                _pointerTexture.sprite = data.MiniGameHitPointer;
            }

            if (!data.UISystemScale.Equals(Vector2.zero))
            {
                transform.localScale = data.UISystemScale;
            }

            if(Mathf.Abs(data.OffsetY) > float.Epsilon)
            {
                GetComponent<RectTransform>().SetInsetAndSizeFromParentEdge(data.MiniGameUIEdge, Mathf.Abs(data.OffsetY), 0);
            }
        }

        public void SetTargetPos(float value)
        {
            foreach (var _targetAsset in _targetAssets)
            {
                _targetAsset.position = GetPosNoCurve(value);
            }
        }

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

        /// <summary>
        /// time grows at 0.6 × _speed per second, so a one-way sweep takes 1/(0.6 × _speed) s,
        /// about 1.67 s at speed 1. The sine test flips direction every whole unit of time: at time
        /// 0.25, progress is 0.25 and sin 45° &gt; 0, giving 0.25; at time 1.25, sin 225° &lt; 0
        /// gives 1 − 0.25 = 0.75, so the pointer ping-pongs.
        /// </summary>
        public IEnumerator Animation()
        {
            while (true)
            {
                float time = Time.time * timeDumper * _speed;
                float progress = Mathf.Repeat(time, 1);
                _curValue = Mathf.Sin(Mathf.Deg2Rad * time * 180) > 0 ? progress : 1 - progress;
                _pointer.position = GetPos(_curValue);

                // The spin follows the same curve: at a curve value of 1 with rounds 5.5, the
                // pointer is turned −1980°, five and a half turns.
                _pointer.eulerAngles = new Vector3(0, 0, _curve.Evaluate(_curValue) * rounds * -360);

                yield return null;
            }
        }

        public override void Stop()
        {
            StopAllCoroutines();
        }

        /// <summary>
        /// Absolute difference between the target and the curve value at the frozen position: a
        /// target of 0.5 and a curve value of 0.45 give 0.05.
        /// </summary>
        public float GetResult()
        {
            return Mathf.Max(_targetValue, _curve.Evaluate(_curValue)) -
                   Mathf.Min(_targetValue, _curve.Evaluate(_curValue));
        }

        /// <summary>
        /// Rotates the pivot to curve(value) × 180° and returns the position of
        /// _pointerTargetPosition after that rotation.
        /// </summary>
        Vector3 GetPos(float value)
        {
            _pivotForRotation.rotation = Quaternion.Euler(0, 0, _curve.Evaluate(value) * 180);
            return _pointerTargetPosition.position;
        }
        
        Vector3 GetPosNoCurve(float value)
        {
            _pivotForRotation.rotation = Quaternion.Euler(0, 0, value * 180);
            return _pointerTargetPosition.position;
        }

        /// <summary>
        /// Same iteration-based ramp as the circle indicator: t = min(MaxIterations − 1, Iteration
        /// − 1) / (MaxIterations − 1), so speed goes from Min on the first round to Max from round
        /// MaxIterations onward.
        /// </summary>
        void SetValuesByIterationProgression()
        {
            if (_dificaltyProgressionData == null) return;

            var curIteration = ToolMiniGameServer.Instance.Iteration - 1f;
            var maxIteration = _dificaltyProgressionData.MaxIterations - 1f;
            _speed = Mathf.Lerp(_dificaltyProgressionData.Min, _dificaltyProgressionData.Max, Mathf.Min(maxIteration, curIteration) / maxIteration);
        }
    }
}
