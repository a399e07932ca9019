/*
 * Adds no members; all behaviour comes from BasicAnimationState.
 */
using BoardKings.Utils.Animation;
using UnityEngine;

namespace BoardKings.Jail.Animations
{
	public class JailEnterAnimationCompleteStateMachineBehaviour : BasicAnimationState
	{
	}
}
