/*
 * Exposes the rotate-camera button as a signal and reports the scene camera's position to its
 * mediator.
 */
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;
using UnityEngine;

namespace BoardKings.GUI.AdminPanel
{
    public class RotateCameraPanelView : View
    {
        [SerializeField] private Camera _camera;

        public readonly Signal AdminToggleCameraViewSignal = new Signal();

        public void OnClick()
        {
            AdminToggleCameraViewSignal.Dispatch();
        }

        /// <summary>
        /// Unity's bool test is false for an unassigned or destroyed camera, so a fixed position is
        /// returned instead.
        /// </summary>
        public Vector3 GetCameraPosition() => _camera ? _camera.transform.position : new Vector3(0, 23, 0);
    }
}
