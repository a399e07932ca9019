/*
 * Pointer-distance indicator. A pointer slides back and forth across a move area along a sine wave
 * until the input receiver reports a press. The pointer's position, as a 0–1 fraction of the area
 * width, is then sent to the communicator, which replies whether the hit is high. Init must run
 * before Activate, because Activate uses the stored input receiver, communicator and difficulty
 * data. Subclasses change the motion and the value mapping by overriding Animation,
 * SetTargetPosition, GetPointerPosition and SetPointerPosition.
 */
using System.Collections;
using MideRel.Extensions;
using MiniGames;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace BoardKings.LayoutGame
{
    public class BaseUIGameIndicator :
        BaseUiIndicator, 
        IUIGameIndicator
    {
        [SerializeField]protected RectTransform _moveArea;

        private float _result;
        /// <summary>
        /// Default sine speed, replaced on each Activate when difficulty data is present.
        /// </summary>
        protected float _speed = 6f;
        protected bool _isHigh;
        protected Coroutine _animationCoroutine;
        private MiniGameDificaltiProgression _dificaltyProgressionData;
        protected MiniGameInputNew _inputReciver;
        protected ILayoutGameCommunicator _communicator;

        /// <summary>
        /// Starts hidden; Activate calls Show.
        /// </summary>
        public void Awake()
        {
            gameObject.SetActive(false);
        }

        public override void Init(MiniGameDificaltiProgression dificaltyProgressionData, MiniGameUiIndicatorData indicatorData, MiniGameInputNew inputReciver, ILayoutGameCommunicator communicator = null)
        {
            _inputReciver = inputReciver;
            _dificaltyProgressionData = dificaltyProgressionData;
            _communicator = communicator;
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

        /// <summary>
        /// Each override applies only when set: a null sprite, a zero scale or a near-zero OffsetY
        /// keeps the prefab's value. OffsetY is used by magnitude as the inset from the chosen
        /// parent edge, with a size argument of 0.
        /// </summary>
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
                var rectT = GetComponent<RectTransform>();
                rectT.SetInsetAndSizeFromParentEdge(data.MiniGameUIEdge, Mathf.Abs(data.OffsetY), 0);
            }
        }

        /// <summary>
        /// value is a fraction of the move-area width. Example: width 400 and value 0.25 place
        /// every target at x 100.
        /// </summary>
        public virtual void SetTargetPosition(float value)
        {
            foreach (RectTransform asset in _targetAssets)
            {
                asset.anchoredPosition = Vector2.right * _moveArea.rect.width * value;
            }
        }

        /// <summary>
        /// A non-zero fixed Speed wins; otherwise the speed comes from the progression's
        /// per-iteration value. Without difficulty data the previous speed stays, which is 6 by
        /// default.
        /// </summary>
        protected void SetValuesByIterationProgression()
        {
            if (_dificaltyProgressionData == null)
                return;

            if (!Mathf.Approximately(_dificaltyProgressionData.Speed, 0f))
                _speed = _dificaltyProgressionData.Speed;
            else
                _speed = _dificaltyProgressionData.GetValueByIteration();
        }

        public override IEnumerator Activate()
        {
            SetValuesByIterationProgression();
            // Ends any animation left from an earlier round before the new one starts.
            StopAllCoroutines();

            Show();
            _animationCoroutine = StartCoroutine(Animation());

            _inputReciver.gameObject.SetActive(true);
            // Input is active only while waiting for the press.
            yield return StartCoroutine(_inputReciver.WaitTillInputSuccess());
            _inputReciver.gameObject.SetActive(false);
            
            // Freezes the pointer where the press caught it, so the position sent next matches
            // what the player sees.
            Stop();
            var waitingForResponse = true;
            // The reply may arrive in a later frame. The flag is polled once per frame, so the
            // round continues only after the callback has run.
            _communicator.RequestHitOrMissOperationResult(GetPointerPosition(), response =>
                {
                    _isHigh = response.IsHigh;
                    waitingForResponse = false;
                });

            while (waitingForResponse == true)
            {
                yield return null;
            }

            // Holds the final pointer position on screen for one second before hiding.
            yield return new WaitForSeconds(1f);
            Hide();
        }

        /// <summary>
        /// Simulates a press and places the pointer on the target or far from it. It stops
        /// _animationCoroutine, so Activate must already have started the animation.
        /// </summary>
        public void FakeInputWithResult(bool isHigh)
        {
            _inputReciver.OnPointerDown(null);
            StopCoroutine(_animationCoroutine);
            SetPointerPosition(isHigh);
        }

        public override void Show()
        {
            gameObject.SetActive(true);
        }

        public override void Hide()
        {
            gameObject.SetActive(false);
        }

        protected virtual IEnumerator Animation()
        {
            float amplitude = _moveArea.rect.width;
            while (true)
            {
                // Maps the sine from -1..1 to 0..1, so a sine of 0 puts the pointer at mid-width.
                // A full back-and-forth sweep takes 2π/_speed seconds, about 1.05 s at speed 6.
                _result = Mathf.Sin(Time.time * _speed) * 0.5f + 0.5f;
                _pointer.anchoredPosition = new Vector2(_result * amplitude, 0);
                yield return null;
            }
        }

        /// <summary>
        /// Stops only coroutines hosted on this component, such as the animation and the input
        /// wait.
        /// </summary>
        public override void Stop()
        {
            StopAllCoroutines();
        }

        public virtual bool IsResultHigh()
        {
            return _isHigh;
        }

        /// <summary>
        /// High places the pointer on the first target; low places it at the move-area edge farther
        /// from that target. With no targets the pointer stays where it is.
        /// </summary>
        protected virtual void SetPointerPosition(bool isHigh)
        {
            if (_targetAssets.IsNullOrEmpty())
            {
                return;
            }
            _pointer.anchoredPosition = isHigh == true ? _targetAssets[0].anchoredPosition : GetFarthestPositionFromPoint(_targetAssets[0].anchoredPosition.x);
        }

        /// <summary>
        /// Picks the edge opposite the target. Width 400 and target x 300 give 0.75, above half, so
        /// x is 0; target x 100 gives 0.25, so x is 400. The pointer's y is kept.
        /// </summary>
        private Vector2 GetFarthestPositionFromPoint(float targetXPosition)
        {
            var width = _moveArea.rect.width;
            var targetWidthValue = targetXPosition / width;

          
            var desiredXValue = (targetWidthValue > 0.5 ? 0 : _moveArea.rect.width);

            return new Vector2(desiredXValue, _pointer.anchoredPosition.y);
        }

        /// <summary>
        /// Returns the pointer's x as a fraction of the width, e.g. 200 of 400 gives 0.5. This is
        /// the same scale SetTargetPosition uses.
        /// </summary>
        protected virtual float GetPointerPosition()
        {
            var width = _moveArea.rect.width;
            var pointerX = (_pointer.anchoredPosition.x);
            return pointerX / width;
        }
    }
}
