/*
 * A stack slot that moves its transform toward TargetPosition at a steady speed in Update. Every
 * time CurrentPosition is set it raises PositionChanged, so other objects can follow it. Setting
 * TargetPosition only stores the value; the movement happens frame by frame.
 */
using System;
using MideRel.Extensions;
using UnityEngine;

namespace BoardKings.Path
{
    public class PathTileStackPivot : MonoBehaviour, ITileStackPivot
    {
        [SerializeField]
        private float _positionChangeSpeed = 5f;

        private Vector3 _targetPosition;
        private Transform _cachedTransform;

        private Transform CachedTransform
        {
            // The transform is looked up once and then reused.
            get 
            {
                if (_cachedTransform == null)
                {
                    _cachedTransform = transform;
                }

                return _cachedTransform;
            }
        }

        public Vector3 CurrentPosition
        {
            get { return CachedTransform.position; }
            set
            {
                CachedTransform.position = value;
                PositionChanged.SafeInvoke(CachedTransform.position);
            }
        }

        public Vector3 TargetPosition
        {
            get { return _targetPosition; }
            set
            {
                _targetPosition = value;
            }
        }

        public GameObject GameObject { get { return gameObject; } }

        private void Update()
        {
            var distance = Vector3.Distance(CurrentPosition, TargetPosition);
            if (distance > 0f)
            {
                // MoveTowards never overshoots; at speed 5 and a frame time of 0.02 s the pivot
                // moves 0.1 units per frame, so a 1-unit gap closes in 10 frames, with one
                // PositionChanged event per frame.
                CurrentPosition = Vector3.MoveTowards(CurrentPosition, TargetPosition, Time.deltaTime * _positionChangeSpeed);
            }
        }

        public event Action<Vector3> PositionChanged;
    }
}
