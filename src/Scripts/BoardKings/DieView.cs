/*
 * Detects ground hits from height alone. Each frame it compares the die's y with the previous
 * frame's. When the last move was down and this one is up, it raises DieHitGround with a numbered
 * DieBounceData. ResetHitSequenceCounter restarts the numbering, and Hide deactivates the object.
 */
using System;
using MideRel.Extensions;
using strange.extensions.mediation.impl;
using UnityEngine;
using Object = UnityEngine.Object;

namespace BoardKings.Dice
{
    public class DieView : View
    {
        public event Action<DieBounceData> DieHitGround;

        private enum VerticalDirectionType
        {
            Up,
            Down,
            None
        }

        private Vector3 _lastPosition;
        
        /// <summary>
        /// Starting at None means the first frame cannot count as a hit.
        /// </summary>
        private VerticalDirectionType _lastVerticalDirection = VerticalDirectionType.None;
        private Transform _cachedTransform;

        /// <summary>
        /// A byte, so after 255 the next hit wraps to 0.
        /// </summary>
        private byte _hitCounter;

        public void ResetHitSequenceCounter()
        {
            _hitCounter = 0;
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        private Transform CachedTransform
        {
            get
            {
                if (_cachedTransform == null)
                {
                    _cachedTransform = transform;
                }

                return _cachedTransform;
            }
        }

        private void Update()
        {
            Vector3 currentPosition = CachedTransform.position;
            var verticalDirection = CalculateVerticalDirection(_lastPosition, CachedTransform.position);

            bool dieWentDirectionDown = _lastVerticalDirection == VerticalDirectionType.Down;
            bool dieWentDirectionUp = verticalDirection == VerticalDirectionType.Up;
            // A frame with no height change gives None, so falling, pausing one frame and then
            // rising is not counted.
            bool dieHasStruckGround = dieWentDirectionDown && dieWentDirectionUp;

            if (dieHasStruckGround)
            {
                // This frame's upward move with its vertical part flipped: (1, 2, 0) becomes (1,
                // -2, 0).
                Vector3 incomingPosition = currentPosition - _lastPosition;
                Vector3 reflectedIncomingPosition = Vector3.Reflect(incomingPosition, Vector3.up);

                // The hit is placed at the previous frame's position, the lowest sampled point,
                // and the first hit is numbered 0.
                var diceData = new DieBounceData
                {
                    HitSequence = _hitCounter++,
                    HitPosition = _lastPosition,
                    HitInDirection = reflectedIncomingPosition
                };

                DieHitGround.SafeInvoke(diceData);
            }

            // Stored after the check, so the next frame compares against this one.
            _lastVerticalDirection = verticalDirection;
            _lastPosition = currentPosition;
        }

        private VerticalDirectionType CalculateVerticalDirection(Vector3 previousPosition, Vector3 currentPosition)
        {
            VerticalDirectionType direction;
            if (currentPosition.y < previousPosition.y)
            {
                direction = VerticalDirectionType.Down;
            }
            else if (currentPosition.y > previousPosition.y)
            {
                direction = VerticalDirectionType.Up;
            }
            else
            {
                direction = VerticalDirectionType.None;
            }

            return direction;
        }
    }
}
