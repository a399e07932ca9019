using UnityEngine;

namespace BoardKings.Animation
{
    /// <summary>
    /// Simple way of drawing the entry from a location to the camera.
    /// by using the same animation curve for the rotation and position.
    /// to support random rotation and position for the animation see
    /// SplitToCameraAnimation controller.
    /// </summary>
    public class SimpleToCameraAnimationController : BaseToCameraAnimationController
    {
        #region Serialized Fields and methods

        [SerializeField] 
        private AnimationCurve _rotationCurve = AnimationCurve.Linear(0, 0, 1, 1);
        [SerializeField] 
        private AnimationCurve _positionCurve = AnimationCurve.Linear(0, 0, 1, 1);

        #endregion

        public override void ApplyValues(
            float animationProgress, 
            Vector3 initialPosition, Quaternion initialRotation, 
            Vector3 targetPosition, Quaternion targetRotation)
        {
            transform.position = Vector3.Lerp(initialPosition,
                targetPosition, _positionCurve.Evaluate(animationProgress));

            transform.rotation = Quaternion.Lerp(initialRotation, 
                targetRotation, _rotationCurve.Evaluate(animationProgress));
        }
    }
}
