/*
 * Ties the dice summary view to the roll flow. Starting any of three dice flows stores the
 * server's results and subscribes once to the dice-animation-started signal. When that animation's
 * progress reaches the threshold, the view shows the stored results one time and arms a callback
 * on three movement-finished signals that ends any double animation. The dice-flow-ended signal
 * drops a subscription that never fired.
 */
using System.Collections.Generic;
using BoardKings.Dice;
using BoardKings.Dice.Communication;
using BoardKings.Dice.Signals;
using BoardKings.GUI.MainPanel.Signals;
using BoardKings.Player.Signals;
using BoardKings.Scripts.Utils;
using BoardKings.Utils;
using BoardKings.Utils.StrangeIOC;
using BoardKings.Utils.StrangeIoc;
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;
using UnityEngine;

namespace BoardKings.GUI
{
	public class DiceSummaryMediator : BaseMediator<DiceSummaryView>
	{
		/// <summary>
		/// Fraction of the throw animation's progress at which the summary appears: a report of
		/// 0.39 is ignored, 0.4 or more shows it.
		/// </summary>
		private const float ANIMATION_THRESHOLD_THROW_TO_SUMMARY = 0.4f;

		[Inject]
		public SetMainUIVisibilitySignal SetMainUIVisibilitySignal { get; private set; }

		[Inject]
		public DiceAnimationStartedSignal DiceAnimationStartedSignal { get; set; }

		[Inject]
		public MovePlayerFinishedSignal MovePlayerFinishedSignal { get; set; }

		[Inject]
		public AttackMovePlayerFinishedSignal AttackMovePlayerFinishedSignal { get; set; }

		[Inject]
		public UnJailPlayerToHomeSignal UnJailPlayerToHomeSignal { get; set; }

		public override void OnRegister()
		{
			this.GetSignal<StartDiceFlowSignal>().AddListener(this.OnStartDiceFlow);
			this.GetSignal<StartAttackDiceFlowSignal>().AddListener(this.OnStartDiceFlow);
			this.GetSignal<StartTransitionDiceFlowSignal>().AddListener(this.OnStartDiceFlow);
			this.GetSignal<DiceFlowEndedSignal>().AddListener(this.FinishRoll);
			this.GetSignal<DiceFlowEndedSignal>().AddListener(this.FinishRoll);
		}

		private void OnSetVisibility(SetMainUIVisibilitySignalContext context)
		{
			if (context.ShowBottomUI != null && !context.ShowBottomUI.GetValueOrDefault())
				this.MediatedView.EndDoubleAnimation();
		}

		private IDiceResultsServerResponse _latestDiceResults;
		private void OnStartDiceFlow(IDiceResultsServerResponse diceResult)
		{
			this._latestDiceResults = diceResult;
			// Subscribing here, not in OnRegister, means only an animation started after a flow
			// began shows that flow's stored results.
			this.DiceAnimationStartedSignal.AddListener(this.OnDiceAnimationStarted);
		}

		private void OnDiceAnimationStarted(strange.extensions.promise.api.IPromise<DiceLandData> diceAnimationPromise)
		{
			// Unsubscribing at once limits each flow to a single animation.
			this.DiceAnimationStartedSignal.RemoveListener(this.OnDiceAnimationStarted);
			// Captured per animation, because Progress can report many values past the threshold
			// and the summary must show only once.
			bool summaryStarted = false;
			diceAnimationPromise.Progress(progress =>
			{
				if (progress < ANIMATION_THRESHOLD_THROW_TO_SUMMARY || summaryStarted)
				{
					return;
				}

				bool isDouble = this._latestDiceResults.IsDouble();
				this.MediatedView.ShowDiceResult(this._latestDiceResults.DiceResults, isDouble, this._latestDiceResults.DoubleBonusFactor);
				summaryStarted = true;
				// The three signals and the exit callback go to SignalUtils.OnFirstOnce only after
				// the summary has been shown.
				SignalUtils.OnFirstOnce(new BaseSignal[]{ this.MovePlayerFinishedSignal, this.AttackMovePlayerFinishedSignal, this.UnJailPlayerToHomeSignal}, () =>
				{
					this.MediatedView.EndDoubleAnimation();
				});
			});
		}

		private void FinishRoll(List<byte> diceResults)
		{
			// Clears a subscription left over when the flow ends without a dice animation
			// starting, so a later animation cannot show these stale results.
			this.DiceAnimationStartedSignal.RemoveListener(this.OnDiceAnimationStarted);
		}
	}
}
