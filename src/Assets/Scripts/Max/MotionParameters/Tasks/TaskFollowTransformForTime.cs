/*
 * Makes a population item chase a target Transform in the horizontal plane each frame, optionally
 * using the task's own motion parameters, and restores the item's start motion parameters when
 * done. The chase ends in one of three cases: the target is null; StopFollowOnStopDistanceReached
 * is set and the item is within StopDistance; or elapsed time passes Duration.
 */
using System.Collections;
using UnityEngine;

namespace BoardKings.Population.MaxScripts
{
    public class TaskFollowTransformForTime : PopulationScenarioTask
    {
        public override IEnumerator Execute(PopulationItem bunny)
        {
            bunny.ItemAnimations.StopAnimations();

            float time = 0;
            bool isFollowComplete = false;
            var tempParameters = bunny.ItemAnimations.MotionParameters.Parameters;

            if (Params.FollowTransformForTime.MotionParametersForTask != null)
            {
                tempParameters = Params.FollowTransformForTime.MotionParametersForTask.Parameters;
                bunny.ItemAnimations.SetTemporaryMotionParameters(tempParameters);
            }

            while (!isFollowComplete)
            {
                // Unity's overloaded comparison also treats a destroyed Transform as null, so
                // destroying the target ends the task.
                if (Params.FollowTransformForTime.Target == null)
                {
                    isFollowComplete = true;
                    break;
                }
                Vector3 target = Params.FollowTransformForTime.Target.position;
                // Flattening the target to the item's own height keeps both the movement and the
                // facing horizontal.
                target.y = bunny.transform.position.y;

                Vector3 direction = (target - bunny.transform.position).normalized;
                float distance = Vector3.Distance(bunny.transform.position, target);

                var moveSpeed = bunny.MotionVariationsOffset * tempParameters.MoveSpeed * Params.FollowTransformForTime.SpeedUpMultiplier * 2.0f * Time.smoothDeltaTime;

                // Inside StopDistance the item stands still. Unless the stop flag is set, it keeps
                // waiting there until the timer runs out, and resumes the chase if the target
                // moves away.
                if (distance > Params.FollowTransformForTime.StopDistance)
                {
                    bunny.transform.Translate(direction * moveSpeed, Space.World);
                    bunny.transform.rotation = Quaternion.Lerp(bunny.transform.rotation, Quaternion.LookRotation(direction), Time.deltaTime * 8);
                }
                else
                {
                    if (Params.FollowTransformForTime.StopFollowOnStopDistanceReached)
                    {
                        isFollowComplete = true;
                        break;
                    }
                }

                // The timeout is checked after this frame's move and before time advances. So with
                // a Duration of 0 the item moves on two frames: time is 0 at the first check and
                // one frame's delta at the second.
                if (time > Params.FollowTransformForTime.Duration)
                {
                    isFollowComplete = true;
                    break;
                }

                time += Time.deltaTime;

                yield return null;
            }

            bunny.ItemAnimations.ReturnToStartMotionParameters();
        }
    }
}
