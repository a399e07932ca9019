/*
 * Inspector-editable settings for one animated player step, exposed read-only: movement type, step
 * duration, delay after the step, jump and rotation curves, and an optional camera shake on
 * landing.
 */
using System;
using BoardKings.GameCamera;
using BoardKings.Player.Base;
using UnityEngine;

namespace BoardKings.Player
{
    [Serializable]
    public class PlayerStepAnimationData
    {
        [SerializeField] private PlayerViewMovementAnimationType _animationType;
        /// <summary>
        /// Wait after a step finishes, kept separate from StepDuration.
        /// </summary>
        [SerializeField] private float _postStepDelay;
        [SerializeField] private float _stepDuration;
        [SerializeField] private AnimationCurve _jumpCurve;
        /// <summary>
        /// Switch for the landing shake; ShakeCameraOnLanding holds its settings whether or not the
        /// switch is on.
        /// </summary>
        [SerializeField] private bool _useCameraShake;
        [SerializeField] private CameraShakeData _shakeCameraOnLanding;
        [SerializeField] private AnimationCurve _verticalRotationCurve;
        [SerializeField] private AnimationCurve _horizontalRotationCurve;

        public PlayerViewMovementAnimationType AnimationType
        {
            get { return _animationType; }
        }

        public float PostStepDelay
        {
            get { return _postStepDelay; }
        }

        public float StepDuration
        {
            get { return _stepDuration; }
        }

        public AnimationCurve JumpCurve
        {
            get { return _jumpCurve; }
        }

        public AnimationCurve VerticalRotationCurve
        {
            get { return _verticalRotationCurve; }
        }

        public AnimationCurve HorizontalRotationCurve
        {
            get { return _horizontalRotationCurve; }
        }

        public bool UseCameraShake
        {
            get { return _useCameraShake; }
        }

        public CameraShakeData ShakeCameraOnLanding
        {
            get { return _shakeCameraOnLanding; }
        }
    }
}
