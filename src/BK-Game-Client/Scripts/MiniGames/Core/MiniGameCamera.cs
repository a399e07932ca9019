/*
 * Moves the view between the game's main camera and a mini-game camera by flying a temporary
 * camera from one pose to the other. Init must run first: it stores both cameras, turns the target
 * off, and finds or adds a PhysicsRaycaster on the target and disables it. The Intro coroutine
 * flies to the target camera and then hands control to it, enabling the raycaster so physics input
 * reaches mini-game objects. Outro flies back and re-enables the main camera. Around the intro,
 * the Default and Start triggers fire when an animator is set.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

namespace MiniGames
{
    public class MiniGameCamera : MonoBehaviour
    {
        public Animator Anim;
        public AnimationCurve CurveEase;
        private Camera _mainCamera;
        private Camera TargetCamera;
        /// <summary>
        /// Used only by Intro; Outro always takes 2 seconds.
        /// </summary>
        public float processDuration = 2.0f;

        private PhysicsRaycaster _raycaster;

        public void Init(Camera mainCamera, Camera miniGameTargetCamera)
        {
            _mainCamera = mainCamera;
            TargetCamera = miniGameTargetCamera;
            TargetCamera.enabled = false;

            _raycaster = TargetCamera.gameObject.GetComponent<PhysicsRaycaster>();
            if (_raycaster == null)
            {
                _raycaster = TargetCamera.gameObject.AddComponent<PhysicsRaycaster>();
            }
            _raycaster.enabled = false;
        }

        private void SetTriggerSafe(string trigger)
        {
            if (Anim != null)
            {
                Anim.SetTrigger(trigger);
            }
        }

        public IEnumerator Intro()
        {
            SetTriggerSafe("Default");

            // The temporary copy is tagged MainCamera while both real cameras are off, so it is
            // the only one rendering during the flight.
            var newCamera = Tool.ToolMiniGameHelper.CreateNewCamera(_mainCamera);
            newCamera.tag = "MainCamera";
            newCamera.enabled = true;
            TargetCamera.enabled = false;
            _raycaster.enabled = false;
            _mainCamera.enabled = false;

            Vector3 posStart = newCamera.transform.position;
            Quaternion rotStart = newCamera.transform.rotation;
            float fovStart = newCamera.fieldOfView;

            // On each step the progress passes through CurveEase, then position, rotation and
            // field of view are interpolated toward the target's pose, which is read again every
            // step. For example, if the curve maps 0.5 to 0.8, the camera is 80% of the way at
            // half time.
            yield return StartCoroutine(ToolAnimations.EvalueteValue(processDuration, progress =>
            {
                float lerpValue = CurveEase.Evaluate(progress);
                newCamera.transform.position = Vector3.Lerp(posStart, TargetCamera.transform.position, lerpValue);
                newCamera.transform.rotation = Quaternion.Lerp(rotStart, TargetCamera.transform.rotation, lerpValue);
                newCamera.fieldOfView = Mathf.Lerp(fovStart, TargetCamera.fieldOfView, lerpValue);
            }));

            TargetCamera.tag = "MainCamera";
            TargetCamera.enabled = true;
            _raycaster.enabled = true;
            newCamera.enabled = false;
            // The target takes the temporary camera's depth before that camera is destroyed.
            TargetCamera.depth = newCamera.depth;
            Destroy(newCamera.gameObject);

            SetTriggerSafe("Start");
        }

        public IEnumerator Outro()
        {
            var newCamera = Tool.ToolMiniGameHelper.CreateNewCamera(TargetCamera);
            newCamera.tag = "MainCamera";
            TargetCamera.enabled = false;
            _mainCamera.enabled = false;
            _raycaster.enabled = false;

            // Starts from the target camera's pose and flies toward the main camera's pose, which
            // is read again every step.
            Vector3 startPos = TargetCamera.transform.position;
            Quaternion startRot = TargetCamera.transform.rotation;
            float startFov = TargetCamera.fieldOfView;

            yield return StartCoroutine(ToolAnimations.EvalueteValue(2f, progress =>
            {
                float lerpValue = CurveEase.Evaluate(progress);
                newCamera.transform.position = Vector3.Lerp(startPos, _mainCamera.transform.position, lerpValue);
                newCamera.transform.rotation = Quaternion.Lerp(startRot, _mainCamera.transform.rotation, lerpValue);
                newCamera.fieldOfView = Mathf.Lerp(startFov, _mainCamera.fieldOfView, lerpValue);
            }));

            TargetCamera.enabled = false;
            newCamera.enabled = false;
            _raycaster.enabled = false;
            // Only the main camera is left enabled; the target camera and the raycaster stay off.
            _mainCamera.enabled = true;
            Destroy(newCamera.gameObject);
        }
    }
}
