/*
 * Sorts the first touch into a swipe or a tap when it ends. Touches come from the base
 * TouchManager after its own Update runs. The start point is recorded at Began and the end point
 * updated on Moved and Ended. On Ended, a move beyond _minSwipeDistance on either axis raises
 * OnSwipe in the direction of the larger axis; otherwise OnTap is raised with the end position.
 */
using MideRel.Extensions;
using System;
using UnityEngine;
using UnityEngine.Events;

namespace BoardKings.GUI.Gestures {
    /// <summary>
    /// These UnityEvent subclasses are serializable so that listeners can be assigned in the
    /// inspector.
    /// </summary>
    [Serializable]
    public class UnitySwipeEvent : UnityEvent<SwipeDirection> { }

    [Serializable]
    public class UnityVector2Event : UnityEvent<Vector2> { }

    public class SwipeOrTapGestureController : TouchManager {

        public UnitySwipeEvent OnSwipe;
        public UnityVector2Event OnTap;

        [SerializeField]
        private float _minSwipeDistance;
        /// <summary>
        /// Stored as Vector3 with z at 0, filled from Vector2 screen positions.
        /// </summary>
        private Vector3 startPoint;
        private Vector3 endPoint;

        protected override void Update() {
            base.Update();
            
            Touch[] touches = GetTouches();

            if (touches.IsNullOrEmpty<Touch>()) {
                return;
            }

            // Only the first touch is read. Stationary and Canceled phases change nothing, so a
            // cancelled touch reports neither a swipe nor a tap.
            TouchPhase touchPhase = touches[0].phase;
            Vector2 touchPosition = touches[0].position;
            if (touchPhase == TouchPhase.Began) {
                startPoint = touchPosition;
                endPoint = touchPosition;
            } else if (touchPhase == TouchPhase.Moved) {
                endPoint = touchPosition;
            } else if (touchPhase == TouchPhase.Ended) {
                endPoint = touchPosition;
                // Example with _minSwipeDistance 50, start (100,100) and end (160,130): dx 60 > 50
                // makes it a swipe, 60 > 30 makes it horizontal, and the larger end x gives Right.
                // When dx equals dy the vertical branch is taken.
                if (Mathf.Abs(endPoint.x - startPoint.x) > _minSwipeDistance || Mathf.Abs(endPoint.y - startPoint.y) > _minSwipeDistance) {
                    if (Mathf.Abs(endPoint.x - startPoint.x) > Mathf.Abs(endPoint.y - startPoint.y)) {
                        if (endPoint.x > startPoint.x) {
                            ReportSwipeEnd(SwipeDirection.Right);
                        } else {
                            ReportSwipeEnd(SwipeDirection.Left);
                        }
                    } else {
                        if (endPoint.y > startPoint.y) {
                            ReportSwipeEnd(SwipeDirection.Up);
                        } else {
                            ReportSwipeEnd(SwipeDirection.Down);
                        }
                    }
                } else {
                    // endPoint is converted back to Vector2, dropping z.
                    OnTap?.Invoke(endPoint);
                }
            }
        }

        private void ReportSwipeEnd(SwipeDirection direction) {
            OnSwipe?.Invoke(direction);
        }

    }
}
