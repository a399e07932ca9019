/*
 * Connects a DieView to strange signals. While it is registered, it forwards the view's ground
 * hits to DieHitGroundSignal. It also resets the view's hit counter on each ShowDiceThrowSignal
 * and hides the view on DiceHideSignal. OnRemove undoes every subscription made in OnRegister.
 */
using System.Collections.Generic;
using BoardKings.Dice.Signals;
using strange.extensions.mediation.impl;

namespace BoardKings.Dice
{
    public class DieMediator : Mediator
    {
        [Inject]
        public DieHitGroundSignal DieHitGroundSignal { get; private set; }

        [Inject]
        public ShowDiceThrowSignal ShowDiceThrowSignal { get; private set; }

        [Inject]
        public DiceHideSignal DiceHideSignal { get; private set; }

        [Inject]
        public DieView MediatedDieView { get; private set; }

        public override void OnRegister()
        {
            base.OnRegister();

            // Removing the same method group later works because delegate equality compares target
            // and method.
            MediatedDieView.DieHitGround += DieHitGroundSignal.Dispatch;

            DiceHideSignal.AddListener(OnDiceHide);
            ShowDiceThrowSignal.AddListener(OnShowDiceThrow);
        }

        public override void OnRemove()
        {
            base.OnRemove();

            MediatedDieView.DieHitGround -= DieHitGroundSignal.Dispatch;

            DiceHideSignal.RemoveListener(OnDiceHide);
            ShowDiceThrowSignal.RemoveListener(OnShowDiceThrow);
        }

        /// <summary>
        /// The results are ignored; a new throw only restarts hit numbering at 0.
        /// </summary>
        private void OnShowDiceThrow(IList<byte> unused)
        {
            MediatedDieView.ResetHitSequenceCounter();
        }

        private void OnDiceHide()
        {
            MediatedDieView.Hide();
        }
    }
}
