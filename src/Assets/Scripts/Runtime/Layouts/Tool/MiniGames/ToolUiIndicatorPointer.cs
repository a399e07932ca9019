/*
 * Drives a timing indicator whose pointer sweeps across a move area until the input receiver
 * reports success. Init stores the input receiver and the difficulty data and places the targets.
 * Activate then picks the speed, shows the indicator and runs the Animation coroutine alongside
 * the receiver's wait. After that it stops the pointer, keeps it visible for one second and hides
 * it. GetResult compares the stopped pointer with the target point as fractions of the move area's
 * width.
 */
using System;
using System.Collections;
using BoardKings.LayoutGame;
using MideRel;
using MideRel.Extensions;
using MiniGames;
using UnityEngine;

namespace BoardKings.Layouts.Tool.MiniGames
{
    public class ToolUiIndicatorPointer : BaseUiIndicator, IUIToolIndicator
    {
        [SerializeField]
        protected RectTransform _moveArea;
        private float _result;
        private bool _isHigh;
        private MiniGameDificaltiProgression _dificaltyProgressionData;
        private BoardKings.LayoutGame.MiniGameInputNew _inputReciver;

        /// <summary>
        /// This is the angular rate of the sine sweep in Animation. At the default of 6, one full
        /// out-and-back sweep takes 2π/6, about 1.05 seconds.
        /// </summary>
        private float _speed = 6;

        public override void Init(
            MiniGameDificaltiProgression dificaltyProgressionData,
            MiniGameUiIndicatorData indicatorData,
            BoardKings.LayoutGame.MiniGameInputNew inputReciver,
            ILayoutGameCommunicator communicator = null)
        {
            _inputReciver = inputReciver;
            _dificaltyProgressionData = dificaltyProgressionData;
            SetTargetPosition(indicatorData.TargetPointPosition);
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
            if (!ObjectExtensions.IsNull(data.MiniGameHitPointer))
            {
                _pointerTexture.sprite = data.MiniGameHitPointer;
            }

            if (!data.UISystemScale.Equals(Vector2.zero))
            {
                transform.localScale = data.UISystemScale;
            }

            // An offset within float.Epsilon of zero leaves the move area as it is. Otherwise the
            // area is inset from the given edge by the offset's absolute value, and its current
            // height is kept.
            if (Mathf.Abs(data.OffsetY) > float.Epsilon)
            {
                _moveArea.SetInsetAndSizeFromParentEdge(data.MiniGameUIEdge, Mathf.Abs(data.OffsetY), _moveArea.sizeDelta.y);
            }
        }

        public void SetTargetPosition(float value)
        {
            foreach (var targetAsset in _targetAssets)
            {
                // value is a fraction of the move area's width, so 0.5 on an area 400 wide puts
                // each target 200 units from its anchor.
                targetAsset.anchoredPosition = Vector2.right * _moveArea.rect.width * value;
            }
        }

        private void SetValuesByIterationProgression()
        {
            if (_dificaltyProgressionData == null)
            {
                return;
            }

            // A non-zero fixed Speed takes priority over the ramp.
            if (_dificaltyProgressionData.Speed != 0f)
            {
                _speed = _dificaltyProgressionData.Speed;
            }
            else
            {
                // Speed ramps linearly from Min to Max. With MaxIterations 5 and iteration 3, t is
                // 2/4 = 0.5; iteration 1 gives Min, and any iteration past 5 clamps t to 1.
                var current = ToolMiniGameServer.Instance.Iteration - 1f;
                var max = _dificaltyProgressionData.MaxIterations - 1f;

                _speed = Mathf.Lerp(_dificaltyProgressionData.Min,
                    _dificaltyProgressionData.Max,
                    Mathf.Min(max, current) / max);
            }
        }

        public override IEnumerator Activate()
        {
            SetValuesByIterationProgression();

            StopAllCoroutines();
            Show();

            StartCoroutine(Animation());
            _inputReciver.gameObject.SetActive(true);
            // The receiver object is active only while this wait runs, and Animation keeps moving
            // the pointer in the meantime.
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
            var amplitude = _moveArea.rect.width;
            while (true)
            {
                // Maps the sine's range of -1 to 1 onto 0 to 1, so the pointer swings between the
                // left edge and the full width. The amplitude is read once per run.
                _result = Mathf.Sin(Time.time * _speed) * 0.5f + 0.5f;

                _pointer.anchoredPosition = new Vector2(_result * amplitude, 0);
                yield return null;
            }
        }

        public override void Stop()
        {
            StopAllCoroutines();
        }

        public float GetResult()
        {
            var totalWidth = _moveArea.rect.width;

            // A pointer at 300 and a target at 200 on an area 400 wide give 0.75 - 0.5 = 0.25. A
            // negative result means the pointer stopped left of the target.
            var targetRate = _targetPoint.anchoredPosition.x / totalWidth;
            var pointerRate = _pointer.anchoredPosition.x / totalWidth;

            return pointerRate - targetRate;
        }

        public bool IsResultHigh()
        {
            return _isHigh;
        }

        private float GetPointerPosition()
        {
            float totalWidth = _moveArea.rect.width;
            return _pointer.anchoredPosition.x / totalWidth;
        }
    }
}
