/*
 * Turns mouse input into the camera's pan signals and is meant to be polled once per frame through
 * ProcessInput. The middle button drives the pan: pressing it dispatches StartPan, holding it
 * dispatches ProcessPan with the last and current mouse positions, and releasing it dispatches
 * FinishPan. The left and right buttons only refresh the stored mouse position.
 */
using strange.extensions.signal.impl;

using UnityEngine;


namespace BoardKings.MaxCamera
{
    public class MaxMouseControl : ICameraMaxInput
    {
        public Signal StartPan { get; private set; }
        public Signal<Vector2, Vector2> ProcessPan { get; private set; }
        public Signal FinishPan { get; private set; }
        public Signal FinishTouch { get; private set; }

        private const float MINIMUM_ZOOM_DISTANCE = 3f;
        private Vector3 _startMousePosition;
        public MaxMouseControl()
        {
            StartPan = new Signal();
            ProcessPan = new Signal<Vector2, Vector2>();
            FinishPan = new Signal();
            FinishTouch = new Signal();
        }

        /// <summary>
        /// Order matters: Zoom and Rotation run first and also store the current mouse position, so
        /// holding the left or right button along with the middle one makes each pan's two points
        /// equal.
        /// </summary>
        public void ProcessInput()
        {
            Zoom();
            Rotation();
            Pan();
        }

        void Rotation()
        {
            if (Input.GetMouseButtonDown(1)) { SetStartMousePos(); }
            if (Input.GetMouseButton(1)) //if a button is being pressed down
            {
                SetStartMousePos();
            }
        }

        void Zoom()
        {
            if (Input.GetMouseButtonDown(0)) { SetStartMousePos(); }
            if (Input.GetMouseButton(0)) //if a button is being pressed down
            {
                float difY = _startMousePosition.y - Input.mousePosition.y;

                if (Mathf.Abs(difY) < MINIMUM_ZOOM_DISTANCE)
                {
                    difY = 0;
                }

                SetStartMousePos();
            }
        }

        void Pan()
        {
			if (Input.GetMouseButtonDown(2))
            {
                SetStartMousePos();
                StartPan.Dispatch();
            }
			if (Input.GetMouseButton(2))
            {
                ProcessPan.Dispatch(new Vector2(_startMousePosition.x, _startMousePosition.y), new Vector2(Input.mousePosition.x, Input.mousePosition.y));
                // Resetting after each dispatch makes every ProcessPan a per-frame step rather
                // than a total since the press.
                SetStartMousePos();
            }

            if (Input.GetMouseButtonUp(2))
            {
                FinishPan.Dispatch();
            }
        }

        void SetStartMousePos()
        {
            _startMousePosition = Input.mousePosition;
        }
    }
}
