/*
 * Replaces the drop's immediate finish with a landing animation. When the drop tween ends, it
 * triggers "dropped" and raises OnDropFinished. The game finishes only after the disappear state
 * exits.
 */
using System;
using BoardKings.MiniGames.BaseDropMiniGame;
using MideRel.Extensions;
using UnityEngine;

namespace BoardKings.MiniGames.Destroy
{
	public class MiniGameDestroyView : BaseDropMiniGameView
	{
		public event Action OnDropFinished;
		
		private MiniGameStateMachineDisappear _disappearStateMachine;
		
		private static readonly int DroppedAnimationTrigger = Animator.StringToHash("dropped");
		
		protected override void OnDropTweenComplete()
		{
			_disappearStateMachine = _actionElementAnimator.GetBehaviour<MiniGameStateMachineDisappear>();
			// The handler removes itself on exit, so each drop leaves exactly one subscription.
			_disappearStateMachine.Exited += OnDisappearFinished;
			
			_actionElementAnimator.SetTrigger(DroppedAnimationTrigger);
			OnDropFinished.SafeInvoke();
		}

		private void OnDisappearFinished()
		{
			_disappearStateMachine.Exited -= OnDisappearFinished;
			
			FinishMiniGame();
		}
	}
}
