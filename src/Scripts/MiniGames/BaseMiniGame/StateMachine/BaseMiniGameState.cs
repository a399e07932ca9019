/*
 * Animator state behaviour that re-raises the animator's enter, exit and update callbacks as plain
 * C# events. Code outside the animator can react to a state without subclassing it. Each event is
 * raised before the base callback runs.
 */
using System;
using MideRel.Extensions;
using UnityEngine;

namespace BoardKings.MiniGames.BaseMiniGame.StateMachine
{
	public abstract class BaseMiniGameState : StateMachineBehaviour
	{
		public event Action OnExit;
		public event Action OnEnter;
		public event Action OnUpdate;
		
		public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			OnEnter.SafeInvoke();
			base.OnStateEnter(animator, stateInfo, layerIndex);
		}

		public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			OnExit.SafeInvoke();
			base.OnStateEnter(animator, stateInfo, layerIndex);
		}

		public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			OnUpdate.SafeInvoke();
			base.OnStateUpdate(animator, stateInfo, layerIndex);
		}
	}
}
