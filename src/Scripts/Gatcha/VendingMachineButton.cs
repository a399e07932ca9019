/*
 * Unity UI Button that drives a 3D vending machine button through an Animator. Setting Type writes
 * three animator bools so that exactly one of free, gem or disabled is true. Pressing sets the
 * Pressed bool, and BlinkFree fires the blink trigger only while the free static state plays. Each
 * LateUpdate keeps a text transform at the offset from the 3D button that it had on Awake.
 */
using System;
using UnityEngine;
using BoardKings.Utils.Animation;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace BoardKings.Gatcha
{

    public class VendingMachineButton : Button
    {
        public Animator Animator;
        public Renderer Renderer;
        public Transform TextTransform;
        public Transform Button3DTransform;

        /// <summary>
        /// Hashed once, so animator calls avoid string lookups.
        /// </summary>
        private static readonly int RootStateFree = Animator.StringToHash("VM_Button_Static_Free");
        private static readonly int PressedCondition = Animator.StringToHash("Pressed");
        private static readonly int DisabledCondition = Animator.StringToHash("IsDisabled");
        private static readonly int FreeCondition = Animator.StringToHash("IsFree");
        private static readonly int NormalCondition = Animator.StringToHash("IsGem");
        private static readonly int BlinkTrigger = Animator.StringToHash("Blink");

        private BasicAnimationState _animationBehaviour;
        private Vector3 _initialTextDelta;
        private VendingMachineButtonStateType _type;

        /// <summary>
        /// The setter applies the flags at once; Start and OnEnable apply the stored value again.
        /// </summary>
        public VendingMachineButtonStateType Type
        {
            get { return _type; }
            set
            {
                _type = value;
                UpdateFlags(value);
            }
        }

        protected override void Awake()
        {
            base.Awake();
            // Captured once; moving the text after Awake doesn't change the offset.
            _initialTextDelta = TextTransform.position - Button3DTransform.position;
        }

        void LateUpdate()
        {
            TextTransform.position = Button3DTransform.position + _initialTextDelta;
        }

        protected override void Start()
        {
            base.Start();
            _animationBehaviour = Animator.GetBehaviour<BasicAnimationState>();
            UpdateFlags(_type);
        }

        protected override void DoStateTransition(SelectionState state, bool instant)
        {
            // The base Button runs its own transition first; the animator is only touched while
            // the object is active in the hierarchy.
            base.DoStateTransition(state, instant);
            var pressed = (state == SelectionState.Pressed);

            if (!gameObject.activeInHierarchy)
            {
                return;
            }

            Animator.SetBool(PressedCondition, pressed);
        }

        public void BlinkFree()
        {
            // Checks layer 0 only; in any other state the call does nothing.
            var isFreeState = Animator.GetCurrentAnimatorStateInfo(0).shortNameHash == RootStateFree;
            if (isFreeState)
            {
                Animator.SetTrigger(BlinkTrigger);
            }
        }

        private void UpdateFlags(VendingMachineButtonStateType state)
        {
            switch (state)
            {
                case VendingMachineButtonStateType.Free:
                    Animator.SetBool(FreeCondition, true);
                    Animator.SetBool(NormalCondition, false);
                    Animator.SetBool(DisabledCondition, false);
                    break;

                case VendingMachineButtonStateType.Disabled:
                    Animator.SetBool(FreeCondition, false);
                    Animator.SetBool(NormalCondition, false);
                    Animator.SetBool(DisabledCondition, true);
                    break;

                // Any state other than Free or Disabled is shown as the gem state.
                default:
                    Animator.SetBool(FreeCondition, false);
                    Animator.SetBool(NormalCondition, true);
                    Animator.SetBool(DisabledCondition, false);
                    break;
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            // Looked up here as well, because OnEnable can run before Start has cached it.
            if (_animationBehaviour == null)
            {
                _animationBehaviour = Animator.GetBehaviour<BasicAnimationState>();
            }
            if (_animationBehaviour != null)
            {
                // Reapplies the current flags once the behaviour's LoadedPromise resolves.
                _animationBehaviour.LoadedPromise.Then(() => { UpdateFlags(_type); });
            }
        }
    }
}
