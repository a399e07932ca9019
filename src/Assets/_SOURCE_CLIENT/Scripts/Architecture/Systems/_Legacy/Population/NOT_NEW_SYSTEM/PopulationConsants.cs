/*
 * Plain data types that describe population tasks: duration and stop-distance constants, one
 * payload class per task kind, and TaskData, which has one slot for each kind. DataRunToPoint also
 * fetches its own route. GetPathPoints asks the assigned PathBuilder for a path from a start point
 * to TargetPoint. It then waits until OnPathReady stores the resulting points or three seconds
 * pass.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Pathfinding;
using DG.Tweening;
using System;

namespace BoardKings.Population.MaxScripts
{
    public class PopulationEmotionDuration
    {
        public const float Short = 1f;
        public const float Middle = 2.5f;
        public const float Long = 5f;
        public const float VeryLong = 10f;
    }
    public class PopulationFxDuration
    {
        public const float Short = 1f;
        public const float Middle = 3f;
        public const float Long = 5f;
    }
    /// <summary>
    /// Stop-distance bands. Each random getter draws a float inside one band, both ends included;
    /// for example, GetRandomLongDistance returns a value from 0.3 to 1.
    /// </summary>
    public class PopulationStopDistance
    {
        public const float Zero = 0f;
        public const float Short = 0.2f;
        public const float Middle = 0.3f;
        public const float Long = 1f;

        public static float GetRandomLongDistance()
        {
            return UnityEngine.Random.Range(PopulationStopDistance.Middle, PopulationStopDistance.Long);
        }

        public static float GetRandomMiddleDistance()
        {
            return UnityEngine.Random.Range(PopulationStopDistance.Short, PopulationStopDistance.Middle);
        }

        public static float GetRandomShortDistance()
        {
            return UnityEngine.Random.Range(PopulationStopDistance.Zero, PopulationStopDistance.Short);
        }

        /// <summary>
        /// Unlike the other getters, this 1–1.5 range is not built from the band constants.
        /// </summary>
        public static float GetRandomDistanceAround()
        {
            return UnityEngine.Random.Range(1f, 1.5f);
        }
    }


    public class DataGatherGroupAtPoint
    {
        public Vector3 Destination;
        public float StopDistance;
        public float Speed;
    }

    public class DataPlayAnimation
    {
        public PopulationAnimationType AnimationType;

        public DataPlayAnimation(PopulationAnimationType animationType)
        {
            AnimationType = animationType;
        }
    }
    
    public class DataPlayBuble
    {
        public PopulationBubleType BubleType;
        public PopulationBubleAnimationType BubleAnimationType;
        public Sprite Sprite;
        public DataPlayBuble(PopulationBubleType bubleType, PopulationBubleAnimationType bubleAnimationType, Sprite sprite = null)
        {
            BubleType = bubleType;
            BubleAnimationType = bubleAnimationType;
            Sprite = sprite;
        }
    }

    public class DataRotateTowards
    {
        public Vector3 RotateTowardsDirection;

        public DataRotateTowards(Vector3 rotateTowardsDirection)
        {
            RotateTowardsDirection = rotateTowardsDirection;
        }
    }

    public class DataActivateFx
    {
        public PopulationFxType FxType;
        public float FxDuration;

        public DataActivateFx(PopulationFxType fxType, float fxDuration)
        {
            FxType = fxType;
            FxDuration = fxDuration;
        }
    }

    public class DataSetEmotion
    {
        public PopulationEmotionType EmotionType;
        public float EmotionDuration;

        public DataSetEmotion(PopulationEmotionType emotionType, float emotionDuration)
        {
            EmotionType = emotionType;
            EmotionDuration = emotionDuration;
        }
    }

    /// <summary>
    /// Holds one optional payload per task kind; any field that is not assigned stays null.
    /// </summary>
    public class TaskData
    {
        public DataPlayAnimation PlayAnimation;
        public DataRunToPoint RunToPoint;
        public DataWaitForTime WaitForTime;
        public DataFollowForTime FollowTransformForTime;
        public DataPlayBuble PlayBuble;
        public DataRotateTowards RotateTowards;
        public DataActivateFx ActivateFx;
        public DataSetEmotion SetEmotion;
    }
    public class DataWaitForTime
    {
        public float WaitDuration;

        public DataWaitForTime(float waitDuration)
        {
            WaitDuration = waitDuration;
        }
    }
    public class DataFollowForTime
    {
        /// <summary>
        /// The constructor does not set this, so it stays 1 unless changed afterwards.
        /// </summary>
        public float SpeedUpMultiplier = 1;
        public Transform Target;
        public float StopDistance;
        public float Duration;
        public bool StopFollowOnStopDistanceReached;
        public PopulationMotionParametersExtra MotionParametersForTask;
        

        public DataFollowForTime(Transform target, float stopDistance, float duration, PopulationMotionParametersExtra motionParametersForTask, bool stopFollowOnStopDistanceReached)
        {
            Target = target;
            StopDistance = stopDistance;
            Duration = duration;
            MotionParametersForTask = motionParametersForTask;
            StopFollowOnStopDistanceReached = stopFollowOnStopDistanceReached;
        }
    }
    public class DataRunToPoint
    {
        public Vector3 TargetPoint;
        public float StopDistance;
        /// <summary>
        /// OnPathReady replaces this list, and each call to GetPathPoints clears it first.
        /// </summary>
        public List<Vector3> RunPoints = new List<Vector3>();
        public float AmplifyLocalOffset = 1f;
        public float AmplifySpeed = 1f;
        public PopulationMotionParametersExtra MotionParametersForTask;
        /// <summary>
        /// Must be assigned before GetPathPoints runs, because that method calls it directly to
        /// request the path.
        /// </summary>
        public PopulationNavManager PathBuilder;
        private bool isPathReady;

        public DataRunToPoint(Vector3 targetPoint, float stopDistance, PopulationMotionParametersExtra motionParametersForTask)
        {
            this.TargetPoint = targetPoint;
            this.StopDistance = stopDistance;
            AmplifyLocalOffset = 1f;
            AmplifySpeed = 1f;
            this.MotionParametersForTask = motionParametersForTask;
        }

        /// <summary>
        /// Callback for the path request. It stores the path's vectorPath list and flips the flag
        /// that ends the wait loop in GetPathPoints.
        /// </summary>
        public void OnPathReady(Pathfinding.Path path)
        {
            RunPoints = path.vectorPath;
            isPathReady = true;
        }

        /// <summary>
        /// Coroutine that resets RunPoints, requests a path, then yields one frame at a time. It
        /// stops when the path arrives or when 3 seconds of summed Time.deltaTime have passed. On a
        /// timeout RunPoints stays the empty list, so callers should check it after the coroutine
        /// ends.
        /// </summary>
        public IEnumerator GetPathPoints(Vector3 startPoint)
        {
            RunPoints = new List<Vector3>();

            this.PathBuilder.GetPathRealBunny(this, startPoint, this.TargetPoint);

            float timeOut = 3;
            float time = 0;

            // Time.deltaTime is scaled time, so the timeout never advances while the time scale is
            // zero.
            while (!isPathReady && time < timeOut)
            {
                time += Time.deltaTime;
                yield return null;
            }
            
        }
    }

}
