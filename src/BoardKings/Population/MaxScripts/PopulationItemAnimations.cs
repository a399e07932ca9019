/*
 * Animates a bunny procedurally each frame from how far it moved since the previous frame.
 * Movement advances a hop cycle that bobs the body, sways it side to side, squashes it and shrinks
 * the shadow, and the effect fades in as speed builds. Animator calls set the birth type, mood,
 * idle, default and removal states. A parameter set given to SetTemporaryMotionParameters
 * overrides MotionParameters until ReturnToStartMotionParameters clears it.
 */
using System.Linq;
using UnityEngine;

namespace BoardKings.Population.MaxScripts {
    public class PopulationItemAnimations : MonoBehaviour {

        public Animator AnimatorBody;

        public PopulationMotionParameters MotionParameters;

        [SerializeField] private Transform _shadow;
        [SerializeField] private Transform _bodyPivot;
        [SerializeField] private Transform _body;

        //Animation curves
        [SerializeField] private AnimationCurve _curveJump;
        [SerializeField] private AnimationCurve _curveRotation;
        [SerializeField] private AnimationCurve _curveJumpEase;

        public AnimationCurve _curveMoveSpeed;

        private float _progress;
        private float _smoothedVelocity;
        private Vector3 _previousPosition;

        private PopulationMotionParametersBase _motionParametersExtra;

        private const float SQUASH_PERSENTAGE = 0.5f;
        private const float SMOOTHER = 16f;
        private const float JUMP_HEIGHT_TO_SHADOW_SCALE_CORELATION = .6f;
        private const float VELOCITY_SCALER = 200f;
        private const float SMOOTHED_VELOCITY_PROGRESSION_VALUE = .2f;
        private const float MAX_EXTRA_BODY_SCALE = .25f;
        private const float JUMP_CYCLE_SPEED_UP = 2f;

        //For walk animation set progress of bunny path
        public float wayProgression;

        private const string ANIM_INT_MOOD = "Mood";
        private const string ANIM_TRIGGER_UPDATE_MOOD = "UpdateMood";

        public void Init(Animator animatorBody, bool ignorBorn)
        {
            AnimatorBody = animatorBody;
            // Starting _previousPosition at the current position keeps the first frame from
            // reading the spawn placement as movement.
            _previousPosition = transform.position;
            _smoothedVelocity = 0f;

            // BornType is 0 when the birth is skipped and 1 otherwise.
            AnimatorBody.SetInteger("BornType", ignorBorn == true ? 0 : 1); 
        }

        public float PlayRemove()
        {
            var clipName = PopulationAnimationType.Remove.ToString();
            var removeClip = AnimatorBody.runtimeAnimatorController.animationClips.FirstOrDefault((clip) => clip.name == clipName);

            AnimatorBody.SetTrigger(clipName);

            // The 0.1-second margin lets a caller that waits this long, such as a delayed destroy,
            // outlast the clip.
            return removeClip.length + 0.1f;
        }

        public void SetTemporaryMotionParameters(PopulationMotionParametersBase motionParams)
        {
            _motionParametersExtra = motionParams;
        }

        public void ReturnToStartMotionParameters()
        {
            _motionParametersExtra = null;
        }

        public void PlayIdle()
        {
            AnimatorBody.SetTrigger(PopulationAnimationType.Idle.ToString());
        }

        public void SetAnimatorMoodState(int value, bool refrash)
        {
            AnimatorBody.SetInteger(ANIM_INT_MOOD, value);

            if (refrash == true)
            {
                AnimatorBody.SetTrigger(ANIM_TRIGGER_UPDATE_MOOD);
            }
        }
        //SERVICE METHODS
        public void StopAnimations()
        {
            AnimatorBody.ResetTrigger(PopulationAnimationType.Default.ToString());
            AnimatorBody.SetTrigger(PopulationAnimationType.Default.ToString());
        }

        public void SetUpdateTrigger()
        {
            AnimatorBody.SetTrigger(ANIM_TRIGGER_UPDATE_MOOD);
        }

        private void Update()
        {
            JumpByVelocity();
        }

        private void JumpByVelocity()
        {
            var currentParameters = MotionParameters.Parameters;

            if (_motionParametersExtra != null)
            {
                currentParameters = _motionParametersExtra;
            }

            var distance = Vector3.Distance(transform.position, _previousPosition);
            // The hop cycle advances with distance, so a standing bunny freezes mid-cycle; moving
            // 0.02 units with JumpFriq 1 adds 0.2, a fifth of a cycle.
            _progress += (distance * 10f) * currentParameters.JumpFriq;
            // Smoothed speed eases toward distance × 200, capped at 1, and is then scaled by the
            // ease curve at the current path progress; a step of 0.005 units per frame already
            // targets full strength.
            _smoothedVelocity = Mathf.Min(1, Mathf.Lerp(_smoothedVelocity, distance * VELOCITY_SCALER, Time.smoothDeltaTime * SMOOTHER)) * _curveJumpEase.Evaluate(wayProgression);

            var loopProgress = Mathf.Repeat(_progress, 1);
            // The jump curve runs at twice the rate of the sway curve, giving two hops per
            // side-to-side cycle.
            var progressDoubleSpeed = Mathf.Repeat(loopProgress * JUMP_CYCLE_SPEED_UP, 1);

            var evalRotation = _curveRotation.Evaluate(loopProgress);
            var evalJump = _curveJump.Evaluate(progressDoubleSpeed);
            var maxSideAngle = currentParameters.MaxSideRotation * _smoothedVelocity;
            var jumpValue = Mathf.Lerp(0, currentParameters.JumpHeight, _smoothedVelocity);
            var bodyScalerFactor = Mathf.Lerp(0, MAX_EXTRA_BODY_SCALE, _smoothedVelocity);
            // Body scale swings between -factor and +factor over each hop, and the factor reaches
            // 0.25 at full speed.
            var calcBodyScaleFactor = Mathf.Lerp(-bodyScalerFactor, bodyScalerFactor, evalJump);

            _bodyPivot.localRotation = Quaternion.Euler(0, evalRotation * maxSideAngle, 0);
            _bodyPivot.localPosition = Vector3.up * evalJump * jumpValue;

            // Stretches the body along its up axis while narrowing it by half that amount along
            // its right axis, and does the reverse in the opposite phase.
            _body.localScale = Vector3.one + (_body.up * calcBodyScaleFactor) + ((_body.right * -calcBodyScaleFactor) * .5f);

            // The shadow shrinks as the body rises: with JumpHeight 0.3 at full speed and a jump
            // curve value of 1, its scale is 1 - 0.3/0.6 = 0.5.
            _shadow.localScale = Vector3.one * (1f - evalJump * (jumpValue / JUMP_HEIGHT_TO_SHADOW_SCALE_CORELATION));

            _previousPosition = transform.position;
        }
    }
}
