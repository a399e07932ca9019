/*
 * Moves and turns this component's transform from a start pose to a target pose. Each position
 * axis and each rotation axis follows its own curve, and every curve is evaluated at the same
 * progress value. Every call to ApplyValues writes the whole pose again from the two poses it is
 * given, so the result never depends on earlier calls.
 */
using UnityEngine;

namespace BoardKings.Animation
{
    /// <summary>
    /// Animates entry from initial position to the camera while 
    /// rotation the entry independently.
    /// </summary>
    class SplitCurveToCameraAnimationController : BaseToCameraAnimationController
    {
        /// <summary>
        /// Every curve defaults to a straight ramp from 0 to 1, so with the defaults all axes move
        /// in step. The lerps are unclamped, so curve values above 1 or below 0 overshoot or
        /// undershoot the target.
        /// </summary>
        [SerializeField]
        private AnimationCurve _rotationXCurve = AnimationCurve.Linear(0, 0, 1, 1);
        [SerializeField]
        private AnimationCurve _rotationYCurve = AnimationCurve.Linear(0, 0, 1, 1);
        [SerializeField]
        private AnimationCurve _rotationZCurve = AnimationCurve.Linear(0, 0, 1, 1);

        [SerializeField]
        private AnimationCurve _positionXCurve = AnimationCurve.Linear(0, 0, 1, 1);
        [SerializeField]
        private AnimationCurve _positionYCurve = AnimationCurve.Linear(0, 0, 1, 1);
        [SerializeField]
        private AnimationCurve _positionZCurve = AnimationCurve.Linear(0, 0, 1, 1);

        public override void ApplyValues(
            float animationProgress, 
            Vector3 initialPosition, Quaternion initialRotation, 
            Vector3 targetPosition, Quaternion targetRotation)
        {
            // Each axis is lerped on its own. For example, an initial x of 0, a target x of 10 and
            // a curve value of 0.5 give x 5, while a curve value of 1.2 gives x 12.
            transform.position = new Vector3(
                Mathf.LerpUnclamped(initialPosition.x, targetPosition.x, _positionXCurve.Evaluate(animationProgress)),
                Mathf.LerpUnclamped(initialPosition.y, targetPosition.y, _positionYCurve.Evaluate(animationProgress)),
                Mathf.LerpUnclamped(initialPosition.z, targetPosition.z, _positionZCurve.Evaluate(animationProgress)));

            // Each rotation is built from a single Euler component of the two poses, so the three
            // axes can ease separately.
            var xRotation = Quaternion.LerpUnclamped(
                Quaternion.Euler(new Vector3(initialRotation.eulerAngles.x, 0, 0)),
                Quaternion.Euler(new Vector3(targetRotation.eulerAngles.x, 0, 0)),
                _rotationXCurve.Evaluate(animationProgress));
            var yRotation = Quaternion.LerpUnclamped(Quaternion.Euler(new Vector3(0, initialRotation.eulerAngles.y, 0)),
                Quaternion.Euler(new Vector3(0, targetRotation.eulerAngles.y, 0)),
                _rotationYCurve.Evaluate(animationProgress));
            var zRotation = Quaternion.LerpUnclamped(Quaternion.Euler(new Vector3(0, 0, initialRotation.eulerAngles.z)),
                Quaternion.Euler(new Vector3(0, 0, targetRotation.eulerAngles.z)),
                _rotationZCurve.Evaluate(animationProgress));

            // Unity's Euler convention applies Z, then X, then Y, which is what the y*x*z product
            // does. With all three curves at 1 the result therefore matches the target's Euler
            // angles.
            transform.rotation = yRotation * xRotation * zRotation;
        }
    }
}
