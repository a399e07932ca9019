/*
 * Runs a timing mini-game in which a pointer sweeps across an area along a sine wave until a tap.
 * Activate sets the speed, shows the object, animates the pointer and waits for the input
 * receiver's tap. It then freezes the pointer, sends its normalized x to the communicator, waits
 * for the reply that sets _isHigh, and hides after one second. FakeInputWithResult stands in for a
 * tap and places the pointer on the target or away from it.
 */
using System.Collections;
using BoardKings.LayoutGame;
using MideRel.Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace MiniGames
{
    public class UiIndicatorSinPoint : MonoBehaviour, ILayoutGameInputHandler
    {
        [SerializeField] private RectTransform _pointer;

        [SerializeField] private RectTransform _moveArea;

        /// <summary>
        /// GetResult measures against this transform's x, while SetTargetPosition moves only the
        /// transforms in _targetAssets.
        /// </summary>
        [SerializeField] public RectTransform _targetPoint;

        [SerializeField] private RectTransform[] _targetAssets;

        [SerializeField] private Image[] _backgroundColorables;

        [SerializeField] private Image _targetIconColorable;

        /// <summary>
        /// Used when there is no progression data; 6 radians per second gives a sweep period of
        /// about 1.05 seconds.
        /// </summary>
        private float _speed = 6f;
        private float _result;
        private bool _isHigh;

        private Coroutine _animationCoroutine;

        private MiniGameDificaltiProgression _dificaltyProgressionData;
        private MiniGameInputNew _inputReciver;
        private ILayoutGameCommunicator _communicator;

        public void Awake()
        {
            gameObject.SetActive(false);
        }

        public void Init(MiniGameDificaltiProgression dificaltyProgressionData, MiniGameUiIndicatorData indicatorData, 
                         MiniGameInputNew inputReciver, ILayoutGameCommunicator communicator)
        {
            _inputReciver = inputReciver;
            _dificaltyProgressionData = dificaltyProgressionData;
            _communicator = communicator;
            
            SetTargetPosition(indicatorData.TargetPointPosition);
        }
        
        public void SetColors(Color backgroundColor, Color targetIconColor)
        {
            for (int i = 0; i < _backgroundColorables.Length; i++)
            {
                _backgroundColorables[i].color = backgroundColor;
            }
            
            _targetIconColorable.color = targetIconColor;
        }

        public void SetTargetPosition(float value)
        {
            foreach (var target in _targetAssets)
            {
                // value is a fraction of the move area's width: 0.25 with width 400 puts each
                // target at x 100.
                target.anchoredPosition = Vector2.right * _moveArea.rect.width * value;
            }
        }

        void SetValuesByIterationProgression()
        {
            if (_dificaltyProgressionData == null)
            {
                return;
            }

            // A non-zero fixed Speed wins; zero falls back to the value for the current iteration.
            if (_dificaltyProgressionData.Speed != 0)
            {
                _speed = _dificaltyProgressionData.Speed;
            }
            else
            {
                _speed = _dificaltyProgressionData.GetValueByIteration();
            }
        }

        public IEnumerator Activate()
        {
            SetValuesByIterationProgression();
                
            StopAllCoroutines();
            Show();
            _animationCoroutine = StartCoroutine(Animation());

            // The receiver is active only during the wait, so taps at other times are not caught.
            _inputReciver.gameObject.SetActive(true);
            yield return StartCoroutine(_inputReciver.WaitTillInputSacces());
            _inputReciver.gameObject.SetActive(false);

            Stop();
            
            var waitingForResponse = true;
            
            // Sends a position from 0 to 1: pointer x 300 in a 400-wide area sends 0.75.
            _communicator.RequestHitOrMissOperationResult(GetPointerPosition(), (response) =>
            {
                _isHigh = response.IsHigh;
                waitingForResponse = false;
            });
            
            // The loop ends only once the communicator's callback runs.
            while (waitingForResponse)
                yield return null;

            yield return new WaitForSeconds(1);
            Hide();
        }

        public void FakeInputWithResult(bool isHigh)
        {
            // Setting the flag ends Activate's wait on its next check. The pointer moves before
            // that check, so the position sent to the communicator is the faked one.
            _inputReciver.OnPointerDown(null);
            StopCoroutine(_animationCoroutine);
            SetPointerPosition(isHigh);
        }

        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        public IEnumerator Animation()
        {
            var amplitude = _moveArea.rect.width;
            while (true)
            {
                // Maps sine from -1..1 to 0..1. At Time.time 0.5 and speed 6, sin 3 ≈ 0.141 gives
                // 0.571, or x 228 at width 400.
                _result = Mathf.Sin(Time.time * _speed) * 0.5f + 0.5f;
                _pointer.anchoredPosition = new Vector2(_result * amplitude, 0);
                yield return null;
            }
        }

        public void Stop()
        {
            StopAllCoroutines();
        }

        public float GetResult()
        {
            var amplitude = _moveArea.rect.width;
            var targetNormalized = _targetPoint.anchoredPosition.x / amplitude;
            var pointerNormalized = _pointer.anchoredPosition.x / amplitude;
            // A signed offset in width units, positive when the pointer is right of the target:
            // target 200, pointer 300 and width 400 give 0.25.
            var result = pointerNormalized - targetNormalized;
            return result;
        }

        public bool IsResultHigh()
        {
            return _isHigh;
        }

        private void SetPointerPosition(bool isHigh)
        {
            if (_targetAssets.IsNullOrEmpty())
            {
                return;
            }

            _pointer.anchoredPosition = isHigh ? _targetAssets[0].anchoredPosition : GetFarthestPositionFromPoint(_targetAssets[0].anchoredPosition.x);
        }

        private Vector2 GetFarthestPositionFromPoint(float targetXPosition)
        {
            var targetWidth = _moveArea.rect.width;
            var currentNormalizedX = targetXPosition / targetWidth;
            // A target right of centre sends the pointer to the left edge; otherwise it goes to
            // the right edge, including at exactly 0.5.
            float xposition = currentNormalizedX > 0.5 ? 0 : _moveArea.rect.width;
            return new Vector2(xposition, _pointer.anchoredPosition.y);
        }

        private float GetPointerPosition()
        {
            float amplitude = _moveArea.rect.width;
            return _pointer.anchoredPosition.x / amplitude;
        }
    }
}
