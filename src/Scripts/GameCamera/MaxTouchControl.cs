/*
 * Turns touch input into the camera's pan signals and is meant to be polled once per frame through
 * ProcessInput. A touch beginning while two fingers are down dispatches StartPan. While either of
 * the two moves, ProcessPan receives the previous and current midpoint of the pair, and lifting or
 * cancelling either dispatches FinishPan. A single touch only records its position, and the pinch
 * distance change is smoothed into a field without being dispatched.
 */
using strange.extensions.signal.impl;

using UnityEngine;

namespace BoardKings.MaxCamera
{
    public class MaxTouchControl : ICameraMaxInput
    {
        public Signal StartPan { get; private set; }
        public Signal<Vector2, Vector2> ProcessPan { get; private set; }
        public Signal FinishPan { get; private set; }
        public Signal FinishTouch { get; private set; }

        float _startTwoCheckDesideDistance = 30;
        Vector2 _startTouchPosition;
        Vector2 _prevTouchAvaregePosition;

        float _startTouchDelta;
        float _lastTapTime;
        int _tapCount;

        string _twoTouchDecision;
        float _startTwoCheckDeltaDistance;
        Vector2 _startTwoCheckDeltaAvaregeMove;

        Touch _touch0;
        Touch _touch1;

        float _smoothedDeltaResult;
        
        private int _lastTouchesCount;

        public MaxTouchControl()
        {
            StartPan = new Signal();
            ProcessPan = new Signal<Vector2, Vector2>();
            FinishPan = new Signal();
            FinishTouch = new Signal();
        }

        public void ProcessInput()
        {
            // The snapshots must come first and the touch count must be recorded last, because
            // Rotation compares the current count with the previous frame's to detect a drop from
            // two fingers to one.
            UpdateTouches();
            Rotation();

            TwoTouchesCheck();

            UpdateLastTouchesCount();
        }

        void Rotation()
        {
            if (Input.touchCount == 1)
            {
                //***When user puts a finger down. If there was a second one.
                if (_touch0.phase == TouchPhase.Began || _lastTouchesCount > 1)
                {
                    _startTouchPosition = Input.touches[0].position;
                }
                //***While the user is draging the board around.
                if (_touch0.phase == TouchPhase.Moved)
                {
                    _startTouchPosition = Input.touches[0].position;
                }
            }
        }
        
        void TwoTouchesCheck()
        {
            if (Input.touchCount == 2)
            {
                if (_touch1.phase == TouchPhase.Began || _touch0.phase == TouchPhase.Began)
                {
                    StartPan.Dispatch();
                    // Baselines for the pinch distance and the midpoint, which the Moved branch
                    // diffs against.
                    _startTouchDelta = Vector2.Distance(Input.touches[0].position, Input.touches[1].position);
                    _prevTouchAvaregePosition = (Input.touches[0].position + Input.touches[1].position) / 2f;
                }

                if (_touch1.phase == TouchPhase.Moved || _touch0.phase == TouchPhase.Moved)
                {
                    float touchDistance = Vector2.Distance(Input.touches[0].position, Input.touches[1].position);
                    float deltaResult = (_startTouchDelta - touchDistance);
                    // Changes under 2.5 screen pixels count as no pinch. Larger changes are eased
                    // with a factor of deltaTime × 10, about 0.17 per frame at 60 fps.
                    if (Mathf.Abs(deltaResult) < 2.5f)
                        deltaResult = 0;
                    _smoothedDeltaResult = Mathf.Lerp(_smoothedDeltaResult, deltaResult, Time.deltaTime * 10);

                    // Rebasing every frame makes deltaResult a per-frame change, not a total since
                    // the gesture began.
                    _startTouchDelta = Vector2.Distance(Input.touches[0].position, Input.touches[1].position);

                    Vector2 avaregeTouchesPos =
                    (Input.touches[0].position + Input.touches[1].position) / 2f;

                    //***Prev avarege pos - saved on touch begin
                    ProcessPan.Dispatch(_prevTouchAvaregePosition, avaregeTouchesPos);

                    _prevTouchAvaregePosition = (Input.touches[0].position + Input.touches[1].position) / 2f;
                }

                if (_touch1.phase == TouchPhase.Ended || _touch0.phase == TouchPhase.Ended ||
                    _touch1.phase == TouchPhase.Canceled || _touch0.phase == TouchPhase.Canceled)
                {
                    FinishPan.Dispatch();
                }
            }
        }

        void UpdateLastTouchesCount()
        {
            _lastTouchesCount = Input.touchCount;
        }

        void UpdateTouches()
        {
            // With fewer fingers down, the previous snapshot is kept, so _touch1's phase can be
            // left over from an earlier frame.
            if (Input.touchCount > 0)
            {
                _touch0 = Input.touches[0];
            }

            if (Input.touchCount > 1)
            {
                _touch1 = Input.touches[1];
            }
        }
    }
}
