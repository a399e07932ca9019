/*
 * Turns the item to face a randomly picked direction along one of the world's horizontal axes. It
 * eases by a fixed fraction each frame and snaps to the exact heading once within 0.1 degrees.
 */
using System.Collections;
using UnityEngine;

namespace BoardKings.Population.MaxScripts
{
    public class TaskRotateTowardsParallel : PopulationScenarioTask
    {
        public override IEnumerator Execute(PopulationItem _bunny)
        {
            var target_angle = Vector3.forward;
            switch (Random.Range(0, 2))
            {
                case 0:
                    target_angle = -Vector3.forward;
                    break;
                case 1:
                    target_angle = Vector3.right;
                    break;
                case 2:
                    target_angle = -Vector3.right;
                    break;
            }

            while (Vector3.Angle(_bunny.transform.forward, target_angle) > 0.1f)
            {
                // (position + target_angle) - position reduces to target_angle. The fixed 0.05
                // factor closes 5 percent of the remaining turn per frame, regardless of frame
                // time, so turn speed follows the frame rate.
                _bunny.transform.rotation = Quaternion.Lerp(
                    _bunny.transform.rotation,
                    Quaternion.LookRotation(
                        (_bunny.transform.position + target_angle) - _bunny.transform.position), 0.05f);

                yield return null;
            }

            _bunny.transform.rotation = Quaternion.LookRotation((_bunny.transform.position + target_angle) - _bunny.transform.position);

        }

    }
}
