/*
 * Turns on a call-to-action animation on a button when the injected unlock signal fires, and turns
 * it off when the button is pressed. The listener is attached in PostConstruct, after injection,
 * and detached in OnDestroy.
 */
using BoardKings.ProgressionMap;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace BoardKings.GUI.MainPanel
{
    public class MainPanelQuestButton : View
    {
        [SerializeField]
        private Animator _animator;

        private static readonly int CallToActionHash = Animator.StringToHash("CallToAction");

        public MainPanelQuestButton()
        {
        }

        [Inject]
        public UnlockProgressionMapSignal UnlockProgressionMapSignal { get; private set; }

        [PostConstruct]
        public void PostConstruct()
        {
            // This runs here rather than in the constructor because the signal property is only
            // filled in by injection.
            UnlockProgressionMapSignal.AddListener(OnProgressionMapUnlocked);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            UnlockProgressionMapSignal.RemoveListener(OnProgressionMapUnlocked);
        }

        private void OnProgressionMapUnlocked()
        {
            _animator.SetBool(CallToActionHash, true);
        }

        public void PressedButton()
        {
            _animator.SetBool(CallToActionHash, false);
        }
    }
}
