/*
 * Segments come from a FastPoolManager pool built from one prefab and are parented under the
 * track. Each new segment is shifted so its connection pivot meets the current end, and a removed
 * segment goes back to the pool. Front operations use the last list entry and rear operations the
 * first. The animated versions choose the scale direction by the end used, and a taken segment
 * returns to the pool only after its scale-out promise resolves.
 */
using System.Collections.Generic;
using strange.extensions.promise.api;
using UnityEngine;

namespace BoardKings.TrainSystem.Tracks
{
    // A track of segments laid end to end, from the rear (index 0) to the front.
    public class TrainTrack : CachedTransformMonoBehaviour
    {
        [SerializeField]
        private TrainTrackSegment _segmentPrefab;

        private readonly List<TrainTrackSegment> _segments = new List<TrainTrackSegment>();

        public int SegmentCount
        {
            get { return _segments.Count; }
        }

        public Vector3 WorldPosition
        {
            get { return CachedTransform.position; }
            set { CachedTransform.position = value; }
        }

        public Vector3 FrontWorldPosition
        {
            // With no segments, both ends fall back to the track's own position, which is where
            // the first segment is placed.
            get { return _segments.Count == 0 ? WorldPosition : _segments[_segments.Count - 1].FrontConnectionPivotWorldPosition; }
        }

        public Vector3 RearWorldPosition
        {
            get { return _segments.Count == 0 ? WorldPosition : _segments[0].RearConnectionPivotWorldPosition; }
        }

        public Vector3 GetRearWorldPositionOfSegment(int index)
        {
            return _segments[index].RearConnectionPivotWorldPosition;
        }

        public void AddSegment(TrainDirectionType direction)
        {
            CreateSegment(direction);
        }

        public IPromise AddSegmentAnimated(TrainDirectionType direction)
        {
            TrainTrackSegment segment = CreateSegment(direction);
            return direction == TrainDirectionType.Front ? segment.ScaleInFromRear() : segment.ScaleInFromFront();
        }

        public void RemoveSegment(TrainDirectionType direction)
        {
            FastPoolManager.GetPool(_segmentPrefab).FastDestroy(TakeSegment(direction));
        }

        public IPromise RemoveSegmentAnimated(TrainDirectionType direction)
        {
            TrainTrackSegment segment = TakeSegment(direction);
            IPromise scalePromise = direction == TrainDirectionType.Front ? segment.ScaleOutFromRear() : segment.ScaleOutFromFront();
            // The segment leaves the list at once, so counts and end positions ignore it while it
            // scales out, but it stays in the scene until the promise resolves.
            scalePromise.Then(() => FastPoolManager.GetPool(_segmentPrefab).FastDestroy(segment));
            return scalePromise;
        }

        public void Clear()
        {
            while (_segments.Count > 0)
            {
                RemoveSegment(TrainDirectionType.Front);
            }
        }

        // Lays the segments end to end again, with the rear end at the track's position plus the offset.
        public void SetAbsoluteOffsetForAllSegments(Vector3 offset)
        {
            // Example: with the track at the origin, offset (1,0,0) and two segments each spanning
            // 2 along x, the first is moved so its rear pivot sits at (1,0,0). The second is moved
            // so its rear meets the first's front at (3,0,0), which closes any gap.
            Vector3 rearEnd = WorldPosition + offset;
            foreach (TrainTrackSegment segment in _segments)
            {
                segment.WorldPosition += rearEnd - segment.RearConnectionPivotWorldPosition;
                rearEnd = segment.FrontConnectionPivotWorldPosition;
            }
        }

        public void OffsetAllSegments(Vector3 offset)
        {
            // Each segment moves by the same delta, so any gaps between segments are kept.
            foreach (TrainTrackSegment segment in _segments)
            {
                segment.WorldPosition += offset;
            }
        }

        private TrainTrackSegment CreateSegment(TrainDirectionType direction)
        {
            TrainTrackSegment segment = FastPoolManager.GetPool(_segmentPrefab).FastInstantiate<TrainTrackSegment>(CachedTransform);
            // The first segment is simply moved to the track's position; later ones are shifted so
            // their rear pivot meets the current front, or their front pivot meets the current
            // rear.
            if (_segments.Count == 0)
            {
                segment.WorldPosition = WorldPosition;
                _segments.Add(segment);
            }
            else if (direction == TrainDirectionType.Front)
            {
                segment.WorldPosition += FrontWorldPosition - segment.RearConnectionPivotWorldPosition;
                _segments.Add(segment);
            }
            else
            {
                segment.WorldPosition += RearWorldPosition - segment.FrontConnectionPivotWorldPosition;
                _segments.Insert(0, segment);
            }

            return segment;
        }

        /// <summary>
        /// On an empty track the index is -1 or 0, and the list access throws.
        /// </summary>
        private TrainTrackSegment TakeSegment(TrainDirectionType direction)
        {
            int index = direction == TrainDirectionType.Front ? _segments.Count - 1 : 0;
            TrainTrackSegment segment = _segments[index];
            _segments.RemoveAt(index);
            return segment;
        }
    }
}
