/*
 * Curved indicator variant. Instead of sliding, the pointer follows the end of an arm rotated
 * about a pivot through 0 to 180 degrees while spinning on its own axis. A 0–1 value sweeps back
 * and forth linearly and is shaped by an AnimationCurve. The curved value sets both the arm angle
 * and the result reported to the communicator. Faked results skip the curve and store the exact
 * value to report.
 */
using System.Collections;
using UnityEngine;

namespace BoardKings.LayoutGame
{
    public class BaseUiGameIndicatorCurved :
        BaseUIGameIndicator
    {
        /// <summary>
        /// Number of full spins the pointer turns, in the negative direction, as the curved value
        /// goes from 0 to 1; 15.5 by default.
        /// </summary>
        [SerializeField] private float rounds = 15.5f;
        private float timeDumper = 0.6f;
        [SerializeField]private RectTransform _pivotForRotation;
        [SerializeField]private RectTransform _pointerTargetPosition;
        [SerializeField]private AnimationCurve _curve;
        private static float SPEED_FACTOR = 0.4f;
        private float _curValue = 0;
        private float _targetValue;
        /// <summary>
        /// Set only by a faked result; while present it replaces the animated value as the reported
        /// position.
        /// </summary>
        private float? _fakedValue;
        
        /// <summary>
        /// Resets the animation state and any faked value. It then places each target by rotating
        /// the pivot to value × 180 degrees and copying the arm end's world position, using the raw
        /// value without the curve.
        /// </summary>
        public override void SetTargetPosition(float value)
        {
            _curValue = 0f;
            _targetValue = value;
            _fakedValue = null;
            foreach (RectTransform asset in _targetAssets)
            {
                asset.position = GetPositionNoCurve(value);
            }
        }
        
        protected override IEnumerator Animation()
        {
            // Example at the default _speed of 6: speed is 2.4, so time advances 1.44 per second
            // and one sweep from 0 to 1 takes about 0.69 s.
            float speed = _speed * SPEED_FACTOR;
            while (true)
            {
                float time = Time.time * timeDumper * speed;
                float progress = Mathf.Repeat(time, 1f);
                // The sine of time × 180 degrees is positive while the integer part of time is
                // even. Even stretches therefore run progress upward and odd ones run it downward,
                // giving a ping-pong.
                _curValue = (Mathf.Sin(Mathf.Deg2Rad * time * 180) > 0) ?
                    progress : 1f - progress;
                _pointer.position = GetPointerPositionVector3();
                _pointer.eulerAngles = new Vector3(0, 0, _curve.Evaluate(_curValue) * rounds *-360);
                yield return null;
            }
        }

        /// <summary>
        /// Rotates the pivot as a side effect; the returned position is the arm end after that
        /// rotation.
        /// </summary>
        private Vector3 GetPointerPositionVector3()
        {
            _pivotForRotation.rotation = Quaternion.Euler(0,0,_curve.Evaluate(_curValue) * 180);
            return _pointerTargetPosition.position;
        }
        
        protected override float GetPointerPosition()
        {
            return _fakedValue ?? _curve.Evaluate(_curValue);
        }

        protected override void SetPointerPosition(bool isHigh)
        {
            _fakedValue = isHigh ? _targetValue : (_targetValue > 0.5f ? 0f : 1f);
            _pointer.position = GetPositionNoCurve(_fakedValue.Value);
        }
        
        private Vector3 GetPositionNoCurve(float value)
        {
            _pivotForRotation.rotation = Quaternion.Euler(0,0,value * 180);
            return _pointerTargetPosition.position;
        }

    }
}
