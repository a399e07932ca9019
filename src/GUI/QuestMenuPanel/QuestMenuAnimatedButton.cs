/*
 * Adds an Animator to the price button. The QuestItemPayload path rebinds it to reset its state,
 * and an accepted press fires the "Play" trigger.
 */
using UnityEngine;

namespace BoardKings.GUI.QuestMenuPanel
{
    public class QuestMenuAnimatedButton : QuestMenuButton
    {
        [SerializeField] protected Animator _animator;
        static readonly int PlayHash = Animator.StringToHash("Play");

        public override void Initialize(BaseQuestMenuItem.QuestItemPayload payload)
        {
            base.Initialize(payload);

            _animator.Rebind();
        }

        public override void PressAccepted()
        {
            _animator.SetTrigger(PlayHash);
        }
    }
}
