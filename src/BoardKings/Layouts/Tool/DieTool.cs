/*
 * Tracks a physics die from frame to frame. Update compares the current height with the previous
 * one, and a change from falling to rising counts as a bounce that raises DieHitGround with a
 * running hit index. CurrentDieValue finds the face normal pointing up and turns its index into a
 * face number with an offset. The collision callbacks keep lists of current and past contacts and
 * note contact with another die. SetupDiceFx attaches a trail whose component is destroyed a
 * second after the first bounce.
 */
using UnityEngine;

namespace BoardKings.Layouts.Tool
{
    using Dice;
    using System;
    using MideRel.Extensions;
    using System.Collections.Generic;

    using MultiplierEffects;

    public class DieTool : MonoBehaviour
    {
        [SerializeField]
        GameObject diceFxTrail;
        [SerializeField]
        SO_MultipliersFxData fxData;
        [SerializeField]
        Transform model;

        /// <summary>
        /// A dot product above 0.9 means the face normal lies within about 26 degrees of up.
        /// </summary>
        const float normalAngleThreshold = 0.9f;
        /// <summary>
        /// Added to the zero-based normal index; with the default of 1, normals[0] reads as face 1.
        /// </summary>
        [SerializeField]
        int _diceStartNumOffset = 1;

        /// <summary>
        /// Local-space face normals; GetFaceOffset indexes them by face number minus one.
        /// </summary>
        public Vector3[] normals;

        VerticalDirectionType _lastVerticalDirection = VerticalDirectionType.None;
        DiceFxTrail _trail;
        Vector3 _lastPosition;
        Transform _cachedTransform;
        /// <summary>
        /// Cleared only by ResetHitSequenceCounter; as a byte it wraps from 255 to 0.
        /// </summary>
        byte _hitCounter;

        public event Action<DieBounceData> DieHitGround;

        /// <summary>
        /// Colliders touching now; enteredCollisions is never cleared and gets an entry per
        /// contact, so a collider that enters twice is listed twice.
        /// </summary>
        List<Collider> activeCollision = new List<Collider>();
        List<Collider> enteredCollisions = new List<Collider>();

        public void ResetHitSequenceCounter()
        {
            _hitCounter = 0;
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        Transform CachedTransform
        {
            get
            {
                if (_cachedTransform == null)
                    _cachedTransform = transform;
                return _cachedTransform;
            }
        }

        public Quaternion GetFaceOffset(int prev, int next)
        {
            // Rotation that turns the next face's normal onto the previous one's; GetFaceOffset(1,
            // 2) maps normals[1] onto normals[0].
            return Quaternion.FromToRotation(normals[next - 1], normals[prev - 1]);
        }

        /// <summary>
        /// Set on the first contact with another die and not cleared anywhere here.
        /// </summary>
        bool crossCollisionOccured;
        void OnCollisionEnter(Collision collision)
        {
            DieTool crossedDie = collision.collider.GetComponent<DieTool>();
            if (crossedDie != null)
                crossCollisionOccured = true;

            activeCollision.Add(collision.collider);
            enteredCollisions.Add(collision.collider);
        }

        void OnCollisionExit(Collision collision)
        {
            activeCollision.Remove(collision.collider);
        }

        public bool HasActiveCollision(Collider coll)
        {
            return activeCollision.Contains(coll);
        }

        public bool HadCollision(Collider coll)
        {
            return enteredCollisions.Contains(coll);
        }

        public bool HadCrossCollision()
        {
            return crossCollisionOccured;
        }


        private void Update()
        {
            Vector3 currPos = CachedTransform.position;
            // Only height counts, and equal heights give None, so a frame without vertical
            // movement between falling and rising breaks the Down-then-Up pattern and no hit
            // fires.
            var currentDirection = CalculateVerticalDirection(_lastPosition, CachedTransform.position);
            var wasDown = _lastVerticalDirection == VerticalDirectionType.Down;
            var isUp = currentDirection == VerticalDirectionType.Up;

            var hitEvent = wasDown && isUp;
            if (hitEvent)
            {
                OnContact(currPos);
            }

            _lastVerticalDirection = currentDirection;
            _lastPosition = currPos;

            // The returned value is discarded; the call draws the face normals as debug rays each
            // frame.
            CurrentDieValue();
        }

        void OnContact(Vector3 currPos)
        {
            // _lastPosition is not yet updated, so this is the current frame's upward movement;
            // reflecting it about up flips y to point down, and HitPosition is the previous
            // frame's position, the lowest point reached.
            Vector3 fallingDirection = currPos - _lastPosition;
            Vector3 hitInDirection = Vector3.Reflect(fallingDirection, Vector3.up);

            DieHitGround.SafeInvoke(new DieBounceData
            {
                HitSequence = _hitCounter++,
                HitPosition = _lastPosition,
                HitInDirection = hitInDirection,
            });

            if (_hitCounter == 1 && _trail != null)
            {
                Destroy(_trail, 1);
            }
        }

        public int CurrentDieValue()
        {
            // World up is brought into the die's local space to compare with the local normals;
            // the Vector3 becomes a Vector4 with w = 0, so translation is ignored.
            Vector4 up = this.transform.worldToLocalMatrix * Vector3.up;
            int upIndex = -1;
            // If several normals pass, the last one wins; if none passes, the result is the offset
            // minus one, which is 0 with the default offset.
            for (var i = 0; i < normals.Length; i++)
            {
                Vector3 normal = normals[i];
                if (Vector3.Dot(normal, up) > normalAngleThreshold)
                {
                    Debug.DrawRay(this.transform.position, transform.localRotation * normal, Color.green);
                    upIndex = i;
                }
                else
                {
                    Debug.DrawRay(this.transform.position, transform.localRotation * normal, Color.red);
                }
            }
            return upIndex + _diceStartNumOffset;
        }

        VerticalDirectionType CalculateVerticalDirection(Vector3 previousPosition, Vector3 currentPosition)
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

        public void SetupDiceFx(DiceFxPowerType fxPowerType)
        {
            // The trail is parented at zero local position so it moves with the die.
            _trail = Instantiate(diceFxTrail).GetComponent<DiceFxTrail>();
            _trail.transform.parent = transform;
            _trail.transform.localPosition = Vector3.zero;

            // Search Power Type
            DiceFxParametersPerPower perPower = fxData.FxDiceParameters.Find(param =>
            {
                return param.PowType == fxPowerType;
            });
            _trail.SetPower(perPower);
        }

        private enum VerticalDirectionType : int
        {
            Up,
            Down,
            None,
        }
    }
}
