/*
 * Raises Exited with the animator's GameObject each update after this animator state's normalized
 * time passes 1.
 */
using System;
using MideRel.Extensions;
using UnityEngine;

namespace BoardKings.Gatcha
{
	public class GatchaExitStateMachine : StateMachineBehaviour
	{
		public event Action<GameObject> Exited;

		public override void OnStateUpdate (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			if (stateInfo.normalizedTime > 1) {
				Exited.SafeInvoke (animator.gameObject);
			}
		}
	}
}
