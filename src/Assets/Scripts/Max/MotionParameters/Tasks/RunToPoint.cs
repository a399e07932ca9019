/*
 * Moves a population item along Params.RunToPoint.RunPoints as a coroutine, one step per frame,
 * and then restores the item's start motion parameters. Execute is the override the scenario runs.
 * It drops the first point, fixes one move speed from the task's motion parameters or the item's
 * own, and steps straight toward each point in turn, clamping each step so it never passes a
 * point. ExecuteOld is a second walker that scales speed by a curve over normalized progress and
 * publishes that progress in ItemAnimations.wayProgression. CheckForPointReached decides when each
 * point counts as reached.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BoardKings.Population.MaxScripts
{

    public class RunToPoint : PopulationScenarioTask
    {
        public IEnumerator ExecuteOld(PopulationItem bunny)
        {
            bunny.ItemAnimations.wayProgression = 0;
            bunny.ItemAnimations.SetUpdateTrigger();

            Vector3 direction = Vector3.zero;
            int pointIndex = 0;
            var tempParameters = bunny.ItemAnimations.MotionParameters.Parameters;
            // Length is measured from the current position through every point in order. For
            // example, a start at (0,0,0) with points (3,0,0) and (3,0,4) gives 3 + 4 = 7, which
            // becomes the denominator of normalizedProgression below.
            float PathLength = CalculatePathLength(bunny.transform.position);

            if (Params.RunToPoint.MotionParametersForTask != null)
            {
                tempParameters = Params.RunToPoint.MotionParametersForTask.Parameters;
                bunny.ItemAnimations.SetTemporaryMotionParameters(tempParameters);
            }

            Vector3 prevPos = bunny.transform.position;
            float passedDistance = 0.0f; //only stright way not including any curves
            float normalizedProgression = 0.0f;

            while (pointIndex < Params.RunToPoint.RunPoints.Count)
            {
                // Without task-specific parameters, the item's own parameters are re-read each
                // frame, so changes made to them during the run take effect.
                if (Params.RunToPoint.MotionParametersForTask == null)
                {
                    tempParameters = bunny.ItemAnimations.MotionParameters.Parameters;
                }

                var nextPoint = Params.RunToPoint.RunPoints[pointIndex];
                direction = (nextPoint - bunny.transform.position).normalized;
                var distanceToNextPoint = Vector3.Distance(bunny.transform.position, nextPoint);

                var moveSpeed = tempParameters.MoveSpeed * bunny.MotionVariationsOffset * Params.RunToPoint.AmplifySpeed * 2.0f * Time.smoothDeltaTime;

                // Speed is shaped by the item's curve at the current progress; progress 0.5
                // evaluates the curve halfway along the path.
                moveSpeed *= bunny.ItemAnimations._curveMoveSpeed.Evaluate(normalizedProgression);

                // Intermediate points count as reached within 0.05 units and the last point within
                // StopDistance. The check below widens both thresholds by MotionVariationsOffset
                // times AmplifyLocalOffset.
                float stopDistance = 0.05f;
                if (pointIndex == Params.RunToPoint.RunPoints.Count - 1)
                    stopDistance = Params.RunToPoint.StopDistance;

                // Inside the threshold the item does not move this frame; only the index advances,
                // and the next frame heads toward the next point.
                if ((distanceToNextPoint > stopDistance + bunny.MotionVariationsOffset * Params.RunToPoint.AmplifyLocalOffset))
                {
                    bunny.transform.Translate(direction * moveSpeed, Space.World);
                    bunny.transform.rotation = Quaternion.Lerp(bunny.transform.rotation, Quaternion.LookRotation(direction), Time.deltaTime * 8);
                }
                else
                    pointIndex++;

                // passedDistance sums the per-frame displacement. With a PathLength of 7 and 3.5
                // units walked, the progression is 0.5.
                passedDistance += Vector3.Distance(prevPos, bunny.transform.position);
                normalizedProgression = passedDistance / PathLength;
                bunny.ItemAnimations.wayProgression = normalizedProgression;
                prevPos = bunny.transform.position;

                yield return null;
            }

            bunny.ItemAnimations.wayProgression = 0;

            // After the last point, the item keeps turning toward the final heading until the dot
            // product of its forward and that direction reaches 0.99, about 8 degrees apart.
            var dotResolt = Vector3.Dot(bunny.transform.forward, direction);
            while (dotResolt < 0.99f)
            {
                bunny.debug_angle = dotResolt.ToString();
                dotResolt = Vector3.Dot(bunny.transform.forward, direction);
                bunny.transform.rotation = Quaternion.Lerp(bunny.transform.rotation, Quaternion.LookRotation(direction), 8);
                yield return null;
            }

            bunny.ItemAnimations.ReturnToStartMotionParameters();
        }

        /// <summary>
        /// Sums segment lengths starting at startPos, moving startPos to each point in turn; with
        /// no points it returns 0.
        /// </summary>
        float CalculatePathLength(Vector3 startPos)
        {
            float tempLength = 0;
            for (int i = 0; i < Params.RunToPoint.RunPoints.Count; i++)
            {
                tempLength += Vector3.Distance(startPos, Params.RunToPoint.RunPoints[i]);
                startPos = Params.RunToPoint.RunPoints[i];
            }
            return tempLength;
        }

        /// <summary>
        /// When the task has its own motion parameters, they are applied and their MoveSpeed is
        /// returned. Otherwise the item keeps its parameters and their current MoveSpeed is
        /// returned. Execute uses the returned speed for the whole run.
        /// </summary>
        private float TrySetMotionParamsForTask(PopulationItem bunny)
        {
            if (Params.RunToPoint.MotionParametersForTask != null)
            {
                bunny.ItemAnimations.SetTemporaryMotionParameters(Params.RunToPoint.MotionParametersForTask.Parameters);
                return Params.RunToPoint.MotionParametersForTask.Parameters.MoveSpeed;
            }
            else
                return bunny.ItemAnimations.MotionParameters.Parameters.MoveSpeed;
        }

        public override IEnumerator Execute(PopulationItem bunny)
        {
            // path is the same list object as RunPoints, so the RemoveAt below also removes the
            // point from Params.
            List<Vector3> path = Params.RunToPoint.RunPoints;

            // The first point is dropped. An empty list is left alone, and the loops below then do
            // nothing beyond restoring parameters.
            if (path.Count > 0)
            {
                path.RemoveAt(0);
            }

            // Speed is read once here, so later changes to the item's motion parameters do not
            // alter this run.
            float moveSpeed = TrySetMotionParamsForTask(bunny);

            for (int i = 0; i < path.Count; i++)
            {
                Vector3 pointTarget = path[i];
                bool isPointReached = false;

                bool isLastPoint = (i == path.Count - 1) ? true : false;

                while (!isPointReached)
                {
                    var distToTargetPoint = Vector3.Distance(bunny.transform.position, pointTarget);

                    // This is the per-frame step. For example, MoveSpeed 2, offset 1, AmplifySpeed
                    // 1 and smoothDeltaTime 0.02 give 2 × 1 × 1 × 2 × 0.02 = 0.08 units.
                    float stepSize = moveSpeed * bunny.MotionVariationsOffset * Params.RunToPoint.AmplifySpeed * 2.0f * Time.smoothDeltaTime;

                    // Clamping to the remaining distance lands the item exactly on intermediate
                    // points, which meets their 0.02 threshold without overshooting.
                    stepSize = Mathf.Min(distToTargetPoint, stepSize);

                    Vector3 moveDir = (pointTarget - bunny.transform.position).normalized;

                    // Near zero distance, moveDir is a zero vector, which LookRotation cannot use.
                    // Projecting onto the ground plane keeps the item upright while the path
                    // climbs or descends.
                    if (distToTargetPoint > 0.001f)
                    {
                        bunny.transform.rotation = Quaternion.LookRotation(Vector3.ProjectOnPlane(moveDir, Vector3.up).normalized, Vector3.up);
                    }

                    bunny.transform.Translate(moveDir * stepSize, Space.World);

                    //DEBUG
                    DebugDrowLines(bunny, path, pointTarget, i);

                    //TASK DONE?
                    var distance = Vector3.Distance(bunny.transform.position, pointTarget);
                    // Each frame moves once and yields once, so the next point is first targeted
                    // on the frame after this one is reached.
                    isPointReached = CheckForPointReached(isLastPoint, distance, bunny.MotionVariationsOffset);

                    yield return null;
                }
            }
            bunny.ItemAnimations.ReturnToStartMotionParameters();
        }


        /// <summary>
        /// Draws in the Scene view: a black vertical line at TargetPoint, a green line from the
        /// item to its current target, and red segments for the path still ahead from
        /// currPointIndex.
        /// </summary>
        private void DebugDrowLines(PopulationItem bunny, List<Vector3> path, Vector3 pointTarget, int currPointIndex)
        {
            Debug.DrawLine(Params.RunToPoint.TargetPoint, Params.RunToPoint.TargetPoint + Vector3.up, Color.black);
            Debug.DrawLine(bunny.transform.position, pointTarget, Color.green);

            if (path.Count > 0)
            {
                for (int i = currPointIndex; i < path.Count - 1; i++)
                {
                    Debug.DrawLine(path[i], path[i + 1], Color.red);
                }
            }
        }

        /// <summary>
        /// Only the last point uses Params.RunToPoint.StopDistance, so the item can halt short of
        /// the destination. Intermediate points must be within 0.02 units.
        /// </summary>
        private bool CheckForPointReached(bool isLastPoint, float distanceToCurrPoint, float motionVariationsOffset)
        {
            if (isLastPoint)
            {
                if (distanceToCurrPoint < Params.RunToPoint.StopDistance)
                {
                    return true;
                }
            }
            else
            {
                if (distanceToCurrPoint < 0.02f)
                    return true;
            }

            return false;
        }
    }
}
