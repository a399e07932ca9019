/*
 * Animates a camera hand-off between the scene's main camera and a mini-game camera. Init stores
 * both cameras and the look-at transform, and disables the target camera. Intro flies a clone of
 * the main camera along a sideways-bent quadratic Bezier curve to the target camera's pose, then
 * enables the target camera and destroys the clone. Outro flies a clone of the target camera
 * straight back to the main camera's pose, then re-enables the main camera. Init must run before
 * either coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using MiniGames.Tool;
namespace BoardKings.Layouts.Tool.MiniGames
{

    public class ToolMiniGameCamera : MonoBehaviour
    {
        /// <summary>
        /// Optional; SetTriggerSafe silently skips triggers when it is unassigned.
        /// </summary>
        public Animator Anim;
        public AnimationCurve CurveEaseMove;
        public AnimationCurve CurveEaseRotation;


        private Camera _mainCamera;
        private Camera _targetCamera;
       
        private Transform  _lookAtPoint;
        public float processDuration = 2;


        

        /// <summary>
        /// Distance ahead of the target camera used as the look point when no look-at transform is
        /// given.
        /// </summary>
        float _forwardOffsetDelault = 3;

        float _targetCameraLookOffset = 3;
        /// <summary>
        /// Fraction of the start-to-target distance that sets the largest sideways push of the
        /// Bezier control point.
        /// </summary>
        float _abcSideOffsetPercentage = 0.5f;
        /// <summary>
        /// Fraction along the straight start-to-target line where the control point sits before it
        /// is pushed sideways.
        /// </summary>
        float _abcSideOffsetStartPoinPercentage = 0.85f;
        

        public void Init(Camera mainCamera,  Camera miniGameTargetCamera, Transform loolAtPoint)
        {
            print("Init _mainCamera"+ mainCamera.name);
            _mainCamera = mainCamera;
            _lookAtPoint = loolAtPoint;
            _targetCamera = miniGameTargetCamera;
            _targetCamera.enabled = false;
            // Adds the raycaster only when none is present, so repeated Init calls do not stack
            // components.
            if (_targetCamera.gameObject.GetComponent<PhysicsRaycaster>() == null)
                _targetCamera.gameObject.AddComponent<PhysicsRaycaster>();
        }


        

        void SetTriggerSafe(string trigger)
        {
            if(Anim != null)
            {
                Anim.SetTrigger(trigger);
            }
        }
        

        public IEnumerator Intro()
        {
            SetTriggerSafe("Default");
       
            // A clone does the flying, so the main camera's own pose is left untouched for Outro
            // to return to.
            Camera newCamera = ToolMiniGameHelper.CreateNewCamera(_mainCamera);
            newCamera.tag = "MainCamera";
            newCamera.enabled = true;
            _targetCamera.enabled = false;
            _mainCamera.enabled = false;



            Vector3 startPos = newCamera.transform.position;
            Quaternion startRotation = newCamera.transform.rotation;
            float startFov = newCamera.fieldOfView;

            var dir = (_targetCamera.transform.position - startPos).normalized;
            var dist = Vector3.Distance(_targetCamera.transform.position, startPos);

            Vector3 targetLookPoint = _targetCamera.transform.position + _targetCamera.transform.forward * _forwardOffsetDelault;
            if (_lookAtPoint != null)
            {
                targetLookPoint = _lookAtPoint.position;
            }

            

            // The sign of the cross product's y picks the side the curve bends toward.
            bool IsLookToRight = Vector3.Cross(targetLookPoint - newCamera.transform.position, _targetCamera.transform.forward).y  >0;
            

        
            int offsetPointSide = IsLookToRight ? 1 : -1;


            var sideOffsetStartPoint = startPos + dir * dist * _abcSideOffsetStartPoinPercentage;

            // Maps the dot from [-1,1] to a power in [0,1]: 0 when already looking along the
            // target's forward, 1 when opposite. Perpendicular (dot 0) gives 0.5, so the push is
            // dist * 0.5 * 0.5.
            float sideOffsetPower = 1 - ((Vector3.Dot((targetLookPoint - newCamera.transform.position).normalized, _targetCamera.transform.forward) * 0.5f + 0.5f));

            // Cross(dir, up) is a horizontal vector perpendicular to the straight path.
            var sideOffsetEndPoint = sideOffsetStartPoint + Vector3.Cross(dir, Vector3.up) * (dist * _abcSideOffsetPercentage) * offsetPointSide * sideOffsetPower;


            Vector3 lookDirection = Vector3.zero;
            Quaternion lookRotation= Quaternion.identity ;

            yield return StartCoroutine(ToolAnimations.EvalueteValue(processDuration, (progress) =>
            {
                var easeMove = CurveEaseMove.Evaluate(progress);
                
                newCamera.fieldOfView = Mathf.Lerp(startFov, _targetCamera.fieldOfView,easeMove );
                // At easeMove 0 this is the start position and at 1 exactly the target camera's
                // position.
                newCamera.transform.position = Abc(startPos, sideOffsetEndPoint, _targetCamera.transform.position, easeMove);
                
             
            
                // The rotation target is recomputed from the current position each frame, so the
                // view keeps turning toward the look point as the camera moves.
                lookDirection = targetLookPoint - newCamera.transform.position;
                lookRotation = Quaternion.LookRotation(lookDirection, Vector3.up );

                newCamera.transform.rotation= Quaternion.Lerp(startRotation, lookRotation, CurveEaseRotation.Evaluate(progress));

            }, null));

           
            _targetCamera.tag = "MainCamera";
            _targetCamera.enabled = true;
            newCamera.enabled = false;
            Destroy(newCamera.gameObject);
            SetTriggerSafe("Start");

        }

        /// <summary>
        /// Quadratic Bezier by repeated lerps; at t = 0.5 the result is 0.25a + 0.5b + 0.25c.
        /// </summary>
        Vector3 Abc(Vector3 a, Vector3 b, Vector3 c, float t)
        {
            var ab = Vector3.Lerp(a, b, t);    // взять отрезок ab, из него точку,
            var bc = Vector3.Lerp(b, c, t);    // взять отрезок bc, из него точку.

            return Vector3.Lerp(ab, bc, t);    // из полученного отрезка ab-bc взять точку, что и будет точкой искомой кривой Безье. Вернуть её.
        }

        public IEnumerator Outro()
        {
            Camera newCamera =  ToolMiniGameHelper.CreateNewCamera(_targetCamera);
            newCamera.tag = "MainCamera";

            
            _targetCamera.enabled = false;
            _mainCamera.enabled = false;

            Vector3 startPos = _targetCamera.transform.position;
            Quaternion startRot = _targetCamera.transform.rotation;
            float startFov = _targetCamera.fieldOfView;
           
            // Runs for a fixed 2 seconds, independent of processDuration.
            yield return StartCoroutine(ToolAnimations.EvalueteValue(2, (progress) =>
            {
                var easeMove = CurveEaseMove.Evaluate(progress);
                // The main camera's transform is read every frame, so the clone follows it if it
                // moves.
                newCamera.transform.position = Vector3.Lerp(startPos, _mainCamera.transform.position, easeMove);
                newCamera.transform.rotation = Quaternion.Lerp(startRot, _mainCamera.transform.rotation, easeMove);
                newCamera.fieldOfView = Mathf.Lerp(startFov, _mainCamera.fieldOfView, easeMove);

            }, null));

            _targetCamera.enabled = false;
            newCamera.enabled = false;
            _mainCamera.enabled = true;
            Destroy(newCamera.gameObject);
        }
    }
}
