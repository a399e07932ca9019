/*
 * Animates the 3D card out of the deck toward the camera and back again. StartAnimationFlow shows
 * particles for a set time, then swaps the deck decoy for the real card on a separate render
 * layer. It plays the flying animation until the camera animator's promise resolves, then settles
 * into a floating loop and raises OnEntryAnimationFinished. Hide plays the hide state and waits
 * for the animator's state behaviour to signal an enter. It then moves the card back to the deck
 * layer, resets the camera animator and raises OnExitAnimationFinished.
 */
using System.Collections;
using BoardKings.Animation;
using BoardKings.Utils;
using BoardKings.Utils.Animation;
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;
using UnityEngine;

namespace BoardKings.Cards
{
	public class CardAnimatedModelView : View
	{
		private const string IN_DECK_LAYER_NAME = "Default";
		private const string OUT_OF_DECK_LAYER_NAME = "Inventory3DItem";
		private static readonly int FloatingCardAnimationState = Animator.StringToHash("Card_Floating");
		private static readonly int FlyingCardAnimationState = Animator.StringToHash("Card_Flying");
		private static readonly int IdleCardAnimationState = Animator.StringToHash("Idle");
		private static readonly int HideCardAnimationState = Animator.StringToHash("Hide");

		[SerializeField]
		private SimpleToCameraAnimationController _cardAnimator;
		[SerializeField]
		private Animator _animator;
		[SerializeField]
		private GameObject _decoyCard;
		[SerializeField]
		private GameObject _particlesParent;
		[SerializeField]
		private float _preAnimationParticlesDuration = 1f;
		public readonly Signal OnEntryAnimationFinished = new Signal();
		public readonly Signal OnExitAnimationFinished = new Signal();
		
		public void StartAnimationFlow()
		{
			// The in-deck layer is applied first, so each flow starts from the same layer however
			// the previous one ended.
			ApplyLayerToCard(IN_DECK_LAYER_NAME);
			StartCoroutine(StartFlowCoroutine());
		}

		public void Hide()
		{
			_animator.Play(HideCardAnimationState);
			// GetBehaviour returns the first BasicAnimationState on the animator. The reset and
			// exit signal wait for its next enter callback instead of running immediately.
			_animator.GetBehaviour<BasicAnimationState>()
				.EnterSignal.AddOnce((a, s, l) =>
			{
				Reset();
				OnExitAnimationFinished.Dispatch();
			});
		}

		protected void Awake()
		{
			ApplyLayerToCard(IN_DECK_LAYER_NAME);
		}

		private IEnumerator StartFlowCoroutine()
		{
			_particlesParent.SetActive(true);
			yield return new WaitForSeconds(_preAnimationParticlesDuration);
			
			_decoyCard.SetActive(false);
			ApplyLayerToCard(OUT_OF_DECK_LAYER_NAME);
			_animator.Play(FlyingCardAnimationState);
			_cardAnimator.StartAnimating().Then(() =>
			{
				_particlesParent.SetActive(false);
				_decoyCard.SetActive(true);
				_animator.Play(FloatingCardAnimationState);
				OnEntryAnimationFinished.Dispatch();
			});
		}

		private void Reset()
		{
			ApplyLayerToCard(IN_DECK_LAYER_NAME);
			_cardAnimator.ResetToInitialState();
		}

		private void ApplyLayerToCard(string layerName)
		{
			int layer = LayerMask.NameToLayer(layerName);
			GameObjectUtils.ApplyLayerToAllChildren(gameObject, layer);
		}
	}
}
