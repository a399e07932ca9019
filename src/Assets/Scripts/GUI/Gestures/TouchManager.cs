/*
 * Each frame, Update stores a snapshot of the current touches: the device's touches when it
 * reports any, otherwise one synthetic touch built from the left mouse button, or an empty array
 * when that button is idle. GetTouches hands subclasses whatever the last Update stored.
 */
using UnityEngine;

namespace BoardKings.GUI.Gestures {
    public class TouchManager : MonoBehaviour {

        private static readonly Touch[] NoTouches = new Touch[0];

        private Touch[] _touches = NoTouches;
        private Vector2 _lastMousePosition;

        protected virtual void Update() {
            _touches = Input.touchCount > 0 ? Input.touches : GetMouseTouches();
        }

        protected Touch[] GetTouches() {
            return _touches;
        }

        //the mouse stands in for one finger where there is no touch screen
        private Touch[] GetMouseTouches() {
            Vector2 mousePosition = Input.mousePosition;
            TouchPhase phase;
            if (Input.GetMouseButtonDown(0)) {
                phase = TouchPhase.Began;
                // Resetting the last position on press makes the first touch's delta zero.
                _lastMousePosition = mousePosition;
            } else if (Input.GetMouseButtonUp(0)) {
                phase = TouchPhase.Ended;
            } else if (Input.GetMouseButton(0)) {
                // Held button: Stationary when the pointer has not moved since the last frame,
                // Moved otherwise; e.g. (100,50) then (110,50) gives Moved with delta (10,0).
                phase = mousePosition == _lastMousePosition ? TouchPhase.Stationary : TouchPhase.Moved;
            } else {
                return NoTouches;
            }

            Touch touch = new Touch {
                fingerId = 0,
                position = mousePosition,
                deltaPosition = mousePosition - _lastMousePosition,
                phase = phase
            };
            _lastMousePosition = mousePosition;
            return new[] { touch };
        }
    }
}
