/*
 * Turns the item to face Params.RotateTowards.RotateTowardsDirection. It eases toward a rotation
 * computed once at the start and snaps to it exactly once within 0.1 degrees.
 */
using System.Collections;
using UnityEngine;

namespace BoardKings.Population.MaxScripts
{
    public class TaskRotateTawords : PopulationScenarioTask
    {
        public override IEnumerator Execute(PopulationItem _bunny)
        {
            _bunny.ItemAnimations.SetUpdateTrigger();
            var target_angle = Params.RotateTowards.RotateTowardsDirection;

            var angleDifference = Vector3.Angle(_bunny.transform.forward, target_angle);


            var targetRotation = Quaternion.LookRotation(target_angle, Vector3.up);

            while (angleDifference > 0.1f)
            {
                // Each frame closes smoothDeltaTime × 8 of the remaining rotation, for example
                // 0.02 × 8 = 16 percent at 50 frames per second.
                _bunny.transform.rotation = Quaternion.Lerp(
                    _bunny.transform.rotation, targetRotation, Time.smoothDeltaTime * 8);

                angleDifference = Vector3.Angle(_bunny.transform.forward, target_angle);

                yield return null;
            }

            _bunny.transform.rotation = targetRotation;
        }
    }
}
