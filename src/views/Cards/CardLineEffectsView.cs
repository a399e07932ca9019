/*
 * Plays Show and Hide states on an animator for the card line effects. The delayed entry waits
 * _entryTime seconds in a coroutine before playing Show, while the immediate one plays it at once.
 */
using System.Collections;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace BoardKings.Cards
{
	public class CardLineEffectsView : View
	{
		private static readonly int ShowAnimationState = Animator.StringToHash("Show");
		private static readonly int HideAnimationState = Animator.StringToHash("Hide");

		[SerializeField] 
		private Animator _animator;
		[SerializeField]
		private float _entryTime = 0.2f;
		
		public void StartDelayedAnimation()
		{
			StartCoroutine(StartDelayedAnimationCoroutine());
		}

		public void StartImmediateAnimation()
		{
			_animator.Play(ShowAnimationState);
		}

		private IEnumerator StartDelayedAnimationCoroutine()
		{
			// Starts animation entering with delay
			yield return new WaitForSeconds(_entryTime);
			_animator.Play(ShowAnimationState);
		}
		
		public void Hide()
		{
			_animator.Play(HideAnimationState);
		}
	}
}
