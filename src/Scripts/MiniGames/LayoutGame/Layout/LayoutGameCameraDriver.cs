/*
 * Hands the main view to a dedicated mini-game camera and back through an injected transitioner,
 * using one shared ease curve and duration. Init disables the target camera and gives it a
 * PhysicsRaycaster, which starts disabled. Outro disables the raycaster again before transitioning
 * back. Init must run before Intro or Outro.
 */
using BoardKings.GameCamera;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

namespace BoardKings.LayoutGame
{
    public class LayoutGameCameraDriver : MonoBehaviour
    {
        [SerializeField] private AnimationCurve CurveEase;
        private Camera TargetCamera;

        private ICameraTransitioner _cameraTransitioner;
        [SerializeField] private float processDuration = 2f;
        public PhysicsRaycaster Raycaster { get; private set; }

        public void Init(Camera miniGameTargetCamera, ICameraTransitioner cameraTransitioner)
        {
            TargetCamera = miniGameTargetCamera;
            TargetCamera.enabled = false;
            _cameraTransitioner = cameraTransitioner;
            // An existing raycaster is reused, so calling Init repeatedly on the same camera does
            // not stack components.
            PhysicsRaycaster existingRaycaster = TargetCamera.gameObject.GetComponent<PhysicsRaycaster>();
            if (existingRaycaster == null)
            {
                Raycaster = TargetCamera.gameObject.AddComponent<PhysicsRaycaster>();
            }
            else
            {
                Raycaster = existingRaycaster;
            }

            Raycaster.enabled = false;
        }

        public Coroutine Intro()
        {
            // Returns the transitioner's coroutine so callers can yield until the camera move
            // ends.
            return _cameraTransitioner.TransitionMainTo(CurveEase, processDuration, TargetCamera);
        }

        public Coroutine Outro()
        {
            Raycaster.enabled = false;
            return _cameraTransitioner.TransitionMainFrom(CurveEase, processDuration, TargetCamera);
        }
    }
}
