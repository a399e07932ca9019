/*
 * Pooled impact ring effect. Initialize hooks the ring's animator state, and Play positions the
 * ring and triggers its animation. When that state exits, OnAnimationEnd fires once. CleanUp
 * undoes Initialize and drops the listeners.
 */
using System;
using BoardKings.Effects;
using MideRel.Extensions;
using UnityEngine;

namespace BoardKings.MiniGames.Destroy.Effects
{
	public class ImpactRingEffect : MonoBehaviour, IEffect
	{
		[SerializeField]
		private Animator _animator;

		private ImpactRingAnimationState _animationState;
		
		public static readonly int PlayAnimationTrigger = Animator.StringToHash("Play");
		
		public event Action OnAnimationEnd;

		/// <summary>
		/// Initialize must have run first, because this unsubscribes from the state Initialize
		/// found.
		/// </summary>
		public void CleanUp()
		{
			_animationState.Exited -= AnimationEndedCallback;
			_animationState = null;
			OnAnimationEnd = null;
		}

		public void Initialize()
		{
			_animationState = _animator.GetBehaviour<ImpactRingAnimationState>();
			_animationState.Exited += AnimationEndedCallback;
		}

		public void Play(Vector3 position, Quaternion rotation)
		{
			transform.position = position;
			transform.rotation = rotation;
			_animator.SetTrigger(PlayAnimationTrigger);
		}

		public GameObject GameObject => gameObject;
		
		private void AnimationEndedCallback()
		{
			OnAnimationEnd.SafeInvoke();
			// Clearing after firing makes each subscription one-shot, so a return-to-pool handler
			// cannot run again on a later play.
			OnAnimationEnd = null;
		}
	}
}
