/*
 * Drives a train scene made of a segmented track, a train, scenery and camera pivots, which
 * callers prepare, animate and tear down. Setup and SetupAnimated build the track one front/back
 * pair at a time. CleanUpAnimated removes pairs again and then hides everything. Two
 * frame-by-frame coroutines share the _isLooping flag. LoopTrain keeps the train in place while
 * the track segments scroll under it and wrap. MoveTrain clears that flag, which stops the loop,
 * and moves the train between fractional track positions with optional easing. Each animated frame
 * raises TrainSystemAnimating with the train and camera pivot positions, so listeners can follow
 * the train.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using MideRel.Extensions;
using System;
using strange.extensions.promise.api;
using strange.extensions.promise.impl;
using strange.extensions.mediation.impl;
using BoardKings.TrainSystem.Tracks;

namespace BoardKings.TrainSystem
{
    public class TrainSystemView : View
    {
        [SerializeField]
        private TrainTrack _track;
        [SerializeField]
        private Train _train;
        [SerializeField]
        private Transform _trainCameraPivotLoop;
        [SerializeField]
        private Transform _trainCameraPivotMove;
        [SerializeField]
        private Transform _trainCameraLookAtPivotLoop;
        [SerializeField]
        private TrainScenary _trainScenary;
        [SerializeField]
        private TrainStationMinglePlayerSign _trainStationMinglePlayerSign;

        /// <summary>
        /// Speed in world units per second. The loop uses it for its per-frame segment offset, and
        /// MoveTrain uses it, scaled by speedFactor, for the trip duration.
        /// </summary>
        [SerializeField]
        private float _currentTrainSpeed = 5;
        /// <summary>
        /// Number of front/back pairs that Setup and SetupAnimated add, so the defaults build 10
        /// pairs.
        /// </summary>
        [SerializeField]
        private int _halfTrackLength = 10;
        /// <summary>
        /// In SetupAnimatedCoroutine, the number of leading pairs that are animated and awaited. In
        /// CleanupAnimatedCoroutine, the segment count at or below which removals become animated.
        /// </summary>
        [SerializeField]
        private int _animatedTrackSegmentCount = 10;

        /// <summary>
        /// Keeps LoopTrainCoroutine running. It is set true when a loop starts and false when
        /// MoveTrainCoroutine starts, so the loop ends on its next frame.
        /// </summary>
        private bool _isLooping;

        /// <summary>
        /// Raised by FireTrainSystemAnimatedEvent on every loop or move frame, once when
        /// PlaceTrainInstantlyAt runs, and once with Idle when a move ends.
        /// </summary>
        public event Action<TrainMovementData> TrainSystemAnimating;

        public TrainStationMinglePlayerSign TrainStationMinglePlayerSign
        {
            get { return _trainStationMinglePlayerSign; }
        }

        public void SetTrackCenterAt(Vector3 worldPosition)
        {
            // Track and train are shifted by the same vector, so the train keeps its place
            // relative to the track. For example, a track at (0,0,0) centred at (5,0,0) moves a
            // train at (2,0,0) to (7,0,0).
            Vector3 posDiff = worldPosition - _track.WorldPosition;
            _track.WorldPosition += posDiff;
            _train.WorldPosition += posDiff;
        }

        public void LoopTrain(TrainDirectionType direction)
        {
            _train.IsVisible = true;
            // The coroutine runs until MoveTrain is called, because nothing else here clears
            // _isLooping.
            StartCoroutine(LoopTrainCoroutine(direction));
        }

        public void SetTrainVisible(bool isVisible)
        {
            _train.IsVisible = isVisible;
        }

         protected override void Start()
        {
            // The scene starts hidden with an empty track until Setup or SetupAnimated is called.
            base.Start();
            CleanUp();
        }

         IEnumerator LoopTrainCoroutine(TrainDirectionType direction)
         {
             // The scenery scrolls in the same direction as the loop, and the animation choice
             // below matches that direction.
             _trainScenary.LoopInDirection(direction);
             _isLooping = true;
             var startTime = Time.time;

             if (direction == TrainDirectionType.Front)
             {
                 _train.PlayForwardAnimation();
             }
             else
             {
                 _train.PlayReverseAnimation();
             }

             while (_isLooping)
             {
                 // Each frame the scenery is kept on the train, because in loop mode only the
                 // track segments move.
                 _trainScenary.WorldPosition = _train.WorldPosition;
                 UpdateTrackLoop(direction);
                 yield return null;
             }
         }

        public void Setup()
        {
            _train.IsVisible = false;
            _train.Idle();
            _track.Clear();
            // Each iteration adds one segment at each end. With the default of 10, the track gets
            // 10 front and 10 back segments and stays symmetric about its centre.
            for (var i = 0; i < _halfTrackLength; i++)
            {
                _track.AddSegment(TrainDirectionType.Front);
                _track.AddSegment(TrainDirectionType.Back);
            }
        }

        public IPromise SetupAnimated()
        {
            // The returned promise is dispatched by the coroutine once every pair has been added.
            var endPromise = new Promise();
            StartCoroutine(SetupAnimatedCoroutine(endPromise, _animatedTrackSegmentCount));
            return endPromise;
        }

        public IPromise CleanUpAnimated()
        {
            var endPromise = new Promise();
            StartCoroutine(CleanupAnimatedCoroutine(endPromise));
            return endPromise;
        }
        /// <summary>
        /// Hides the train and scenery and empties the track without animation. Start and the end
        /// of CleanupAnimatedCoroutine call it.
        /// </summary>
        public void CleanUp()
        {
            _trainScenary.IsVisible = false;
            _train.IsVisible = false;
            _track.Clear();
        }

        public void ChangeTheme(Themes.Data.IBoardSkinData skinData)
        {
            _trainScenary.ChangeThemeEffect(skinData.BGData, skinData.Immediate);
        }

        public void HideScenary()
        {
            _trainScenary.IsVisible = false;
        }

        private IEnumerator SetupAnimatedCoroutine(IPromise endPromise, int waitForTrackCount)
        {
            _train.IsVisible = false;
            _train.Idle();
            _track.Clear();
            for (var i = 0; i < _halfTrackLength; i++)
            {
                // Only the first waitForTrackCount pairs are animated. For example, with 10 pairs
                // and a count of 4, pairs 0 to 3 animate one after another and pairs 4 to 9 appear
                // instantly.
                if (i < waitForTrackCount)
                {
                    var frontPromise = _track.AddSegmentAnimated(TrainDirectionType.Front);
                    var rearPromise = _track.AddSegmentAnimated(TrainDirectionType.Back);
                    // The next pair is not started until both ends have finished, so pairs appear
                    // one at a time and symmetrically.
                    while (frontPromise.State == BasePromise.PromiseState.Pending
                        || rearPromise.State == BasePromise.PromiseState.Pending)
                    {
                        yield return null;
                    }
                }
                else
                {
                    _track.AddSegment(TrainDirectionType.Front);
                    _track.AddSegment(TrainDirectionType.Back);
                }
            }

            endPromise.Dispatch();
        }
        
        private IEnumerator CleanupAnimatedCoroutine(IPromise endPromise)
        {
            // Removes one pair per pass. Segments above _animatedTrackSegmentCount disappear
            // instantly, and the rest animate out one pair at a time.
            while (_track.SegmentCount > 0)
            {
                var oneSegmentLeft = _track.SegmentCount == 1;
                var segmentsOutOfAnimationScope = _track.SegmentCount > _animatedTrackSegmentCount;
                // The loop stops with one segment left, and the CleanUp call after the dispatch
                // clears that last one without animation.
                if (oneSegmentLeft)
                {
                    break;
                }
                if (segmentsOutOfAnimationScope)
                {
                    _track.RemoveSegment(TrainDirectionType.Front);
                    _track.RemoveSegment(TrainDirectionType.Back);
                }
                else
                {
                    var frontPromise = _track.RemoveSegmentAnimated(TrainDirectionType.Front);
                    var rearPromise = _track.RemoveSegmentAnimated(TrainDirectionType.Back);
                    while (frontPromise.State == BasePromise.PromiseState.Pending
                        || rearPromise.State == BasePromise.PromiseState.Pending)
                    {
                        yield return null;
                    }
                }
            }
             
            // The promise is dispatched before CleanUp hides the train and scenery and clears what
            // remains of the track.
            endPromise.Dispatch();
            CleanUp();
        }

        private Vector3 GetDefaultTrackSegmentOffset()
        {
            // Half of the vector from the front end to the rear end. This is the offset that puts
            // the track centre at the midpoint between its ends.
            Vector3 halfTrackDistance = (this._track.RearWorldPosition - this._track.FrontWorldPosition) * 0.5f;

            return halfTrackDistance;
        }

        private void UpdateTrackLoop(TrainDirectionType direction)
        {
             // Distance between the rear end and the rear of segment 1. This is the spacing that
             // one segment step covers.
             var posDiff = Vector3.Distance(_track.RearWorldPosition, _track.GetRearWorldPositionOfSegment(1));
             // Subtracting the half offset from the rear end gives the midpoint of the two ends,
             // so this measures how far the segments have drifted from centre.
             var distanceSancakToRear = Vector3.Distance(_track.WorldPosition, _track.RearWorldPosition - GetDefaultTrackSegmentOffset());
             // Once the drift reaches one segment step, the segments snap back to the default
             // offset. The pattern repeats every segment, so the reset is not visible and the
             // track seems endless.
             bool isSancakPassedRearter = distanceSancakToRear >= posDiff;
             if (isSancakPassedRearter)
             {
                 Vector3 offset                 = this.GetDefaultTrackSegmentOffset();
                 // Height is zeroed on reset so the looping track stays level.
                 offset.y                       = 0;
                 this._track.SetAbsoluteOffsetForAllSegments(offset);
             }
             else
             {
                var intDirection = TrainUtil.GetIntDirection(direction);
                // Front gives -1, so the segments move along negative forward. Back gives +1. At
                // speed 5 and 60 fps, each frame shifts about 0.083 units.
                _track.OffsetAllSegments(intDirection * Vector3.forward * _currentTrainSpeed * Time.deltaTime);
             }
             FireTrainSystemAnimatedEvent(TrainModeType.Loop);
        }
        
        public void PlaceTrainInstantlyAt(float trackPosition)
        {
            // The position is a fraction of the track, where 0 is the rear end, 1 is the front end
            // and 0.5 is the midpoint. Vector3.Lerp clamps values outside 0 to 1.
            _train.WorldPosition = Vector3.Lerp(_track.RearWorldPosition, _track.FrontWorldPosition, trackPosition);
            _train.Idle();
            FireTrainSystemAnimatedEvent(TrainModeType.Move);
        }

        public IPromise MoveTrain (float fromTrackPosition,
                                   float toTrackPosition, 
                                   TrainMoveType moveType = TrainMoveType.Constant,
                                   bool scenaryVisible = false,
                                   bool scenaryAtTarget = false,
                                   float speedFactor = 1)
        {
            _train.IsVisible = true;
            // A rising position plays the forward animation with scenery looping Front. Equal or
            // falling positions take the reverse branch.
            if (fromTrackPosition < toTrackPosition)
            {
                _train.PlayForwardAnimation();
                _trainScenary.LoopInDirection(TrainDirectionType.Front);
            }
            else
            {
                _train.PlayReverseAnimation();
                _trainScenary.LoopInDirection(TrainDirectionType.Back);
            }

            // Resets any offset left by looping, so the fractional positions map onto a centred
            // track.
            _track.SetAbsoluteOffsetForAllSegments(this.GetDefaultTrackSegmentOffset());

            //set locations
            Vector3 startPosition = Vector3.Lerp(_track.RearWorldPosition, _track.FrontWorldPosition, fromTrackPosition);
            Vector3 endPosition = Vector3.Lerp(_track.RearWorldPosition, _track.FrontWorldPosition, toTrackPosition);
            // The world distance, which fixes the trip duration. For example, from 0.2 to 0.8 on a
            // 20-unit track gives 12 units. At speed 5 and speedFactor 1 that takes 2.4 s, and at
            // speedFactor 2 it takes 1.2 s.
            float distance = Vector3.Distance(startPosition, endPosition);

            _trainScenary.IsVisible = scenaryVisible;

            var completionPromise = new Promise();
            StartCoroutine(MoveTrainCoroutine(completionPromise,
                fromTrackPosition,
                toTrackPosition,
                distance,
                _currentTrainSpeed * speedFactor,
                moveType, scenaryAtTarget));
            return completionPromise;
        }

        private IEnumerator MoveTrainCoroutine(IPromise completionPromise,
                                               float source,
                                               float target,
                                               float distance,
                                               float trainSpeed,
                                               TrainMoveType moveType,
                                               bool scenaryAtTarget)
        {
            // Clearing the flag stops any running LoopTrainCoroutine, so the two coroutines never
            // both drive the track after this frame.
            _isLooping = false;
            float duration = distance / trainSpeed;
            float elapsed = 0f;

            do
            {
                // The endpoints are recomputed every frame, so the path follows the track if it is
                // moved during the trip.
                Vector3 startPosition = Vector3.Lerp(_track.RearWorldPosition, _track.FrontWorldPosition, source);
                Vector3 endPosition = Vector3.Lerp(_track.RearWorldPosition, _track.FrontWorldPosition, target);

                if (scenaryAtTarget)
                {
                    _trainScenary.WorldPosition = endPosition;
                }
                else
                {
                    _trainScenary.WorldPosition = startPosition;
                }

                elapsed += Time.deltaTime;
                // Time is clamped to the duration, so the last frame lands exactly on the end
                // position. The loop then exits, because elapsed is greater than duration.
                float t = Mathf.Min(elapsed, duration);
                float progressionPercentage = t / duration;
                float positionPercentage;
                // Maps time progress to distance progress. Accelerate uses t², Deccelerate uses
                // t(2−t), AccelerateDecellerate uses QuadInOut, and any other type moves linearly.
                switch (moveType)
                {
                    case TrainMoveType.Accelerate:
                        positionPercentage = QuadIn(progressionPercentage);
                        break;
                    case TrainMoveType.Deccelerate:
                        positionPercentage = QuadOut(progressionPercentage);
                        break;
                    case TrainMoveType.AccelerateDecellerate:
                        positionPercentage = QuadInOut(progressionPercentage);
                        break;
                    default:
                        positionPercentage = progressionPercentage;
                        break;
                }

                _train.WorldPosition = Vector3.Lerp(startPosition, endPosition, positionPercentage);

                FireTrainSystemAnimatedEvent(TrainModeType.Move);
                yield return null;
            }
            while (elapsed <= duration);

            // After the final frame the train idles, an Idle event is sent, and the promise
            // completes.
            _train.Idle();
            FireTrainSystemAnimatedEvent(TrainModeType.Idle);
            completionPromise.Dispatch();
        }

        /// <summary>
        /// Starts slowly and ends fast, so at t = 0.5 the train has covered 0.25 of the distance.
        /// </summary>
        private float QuadIn(float t)
        {
            return t * t;
        }
        /// <summary>
        /// The mirror of QuadIn, so at t = 0.5 the train has covered 0.75 of the distance.
        /// </summary>
        private float QuadOut(float t)
        {
            // Ease out: decelerating to zero velocity
            return -t * (t - 2);
        }
        public float QuadInOut(float t)
        {
            // The input is doubled and split at the midpoint. The first half is a scaled t²,
            // giving 0.125 at input 0.25. The second half mirrors it. For input 0.75, t becomes
            // 1.5 and c = 0.5, so −0.5·(0.5·(−1.5)−1) = 0.875.
            if ((t *= 2) < 1)
            {
                return (t * t) * 0.5f;
            }

            float b = -0.5f;
            float c = t - 1;
            t = c;
            return b * (c * (t - 2) - 1);
        }
        /// <summary>
        /// In the event data, the move look-at point is the train itself, while the loop look-at
        /// and both camera positions come from the fixed pivot transforms.
        /// </summary>
        public void FireTrainSystemAnimatedEvent(TrainModeType moveMode)
        {
            var movementData = new TrainMovementData
            {
                CameraLookAtMove = _train.WorldPosition,
                 CameraLookAtLoop = _trainCameraLookAtPivotLoop.position,
                CameraPositionMove = _trainCameraPivotMove.position,
                CameraPositionLoop = _trainCameraPivotLoop.position,
                TrainPosition = _train.WorldPosition,
                TrainMode = moveMode
             };

            TrainSystemAnimating.SafeInvoke(movementData);
        }
    }
    
    public static class TrainUtil
    {
        public static int GetIntDirection(TrainDirectionType direction)
        {
            // Front maps to -1 and every other value maps to 1. This sign is used for the loop's
            // segment offset.
            return direction == TrainDirectionType.Front ? -1 : 1;
        }
    }
}
