/*
 * Base panel view for sticker completion prizes. Open checks the context type, draws each resource
 * row, lays out the energy, gem and coin pivots, and raises OnOpenSignal for the mediator. Close
 * and TriggerReward only raise signals, leaving payout and hiding to the mediator. SetActiveState
 * restarts the animator and closes the panel when the Play state exits.
 */
using BoardKings.Audio.SFX;
using BoardKings.Economy;
using BoardKings.GUI.Economy;
using BoardKings.GUI.ResourceChangeIndicator;
using BoardKings.Utils;
using BoardKings.Utils.Animation;
using BoardKings.Utils.GUI;
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;
using UnityEngine;
using Utils.GUI;

namespace BoardKings.StickerSystem
{
	public abstract class BaseStickerCompletionView<TContext> : View, IUIPanel where TContext : class, IStickerPrizeRewards
	{
		[SerializeField] 
		protected Animator _animator;
		
		[SerializeField] 
		private ResourceTypeRichAmountView[] _resourceViews;
		[SerializeField] 
		private RectTransform _gemPivot;
		[SerializeField] 
		private RectTransform _rollPivot;
		[SerializeField] 
		private RectTransform _coinPivot;
		
		[SerializeField] 
		private RectTransform _firstAnchor;
		[SerializeField] 
		private RectTransform _secondAnchor;
		[SerializeField] 
		private RectTransform _thirdAnchor;
		
		[SerializeField] 
		private StickerCompletionSoundPlayer[] _completionSoundPlayers;
		
		[SerializeField] 
		private RectTransform _energyAnchor;
		[SerializeField] 
		private RectTransform _coinsAnchor;
		[SerializeField] 
		private RectTransform _gemsAnchor;
		
		public RectTransform EnergyAnchor => _energyAnchor;
		public RectTransform CoinsAnchor => _coinsAnchor;
		public RectTransform GemsAnchor => _gemsAnchor;
		
		public readonly Signal<TContext> OnOpenSignal = new Signal<TContext>();
		public readonly Signal OnCloseSignal = new Signal();
		public readonly Signal TriggerRewardSignal = new Signal();

		protected static readonly int PlayHash = Animator.StringToHash("Play");

		public virtual void Initialize(object context)
		{
		
		}
		
		public void InitializeSounds(ISFXManager sfxManager)
		{
			for (int i = 0; i < _completionSoundPlayers.Length; ++i)
			{
				_completionSoundPlayers[i].Initialize(sfxManager);
			}
		}

		public void Open(object context)
		{
			// A null context, or one of the wrong type, closes the panel instead of opening it.
			if (!(context is TContext convertedContext))
			{
				Close(null);
				return;
			}

			BKResource rewards = convertedContext.GainedResources;
			
			foreach (ResourceTypeRichAmountView richView in _resourceViews)
			{
				DrawPrizePart(rewards, richView.ResourceType, richView);
			}

			SetUpPositions(rewards);
			
			OnOpenSignal.Dispatch(convertedContext);
		}

		public void Close(object context)
		{
			OnCloseSignal.Dispatch();
		}

		public virtual void SetActiveState(bool state)
		{
			gameObject.SafeSetActive(state);

			if (state)
			{
				// Rebind plus Update(0) puts the animator back at its first frame, so each opening
				// replays from the start.
				_animator.Rebind();
				_animator.Update(0.0f);

				var behaviour = _animator.GetBehaviour<BasicAnimationState>();
				if (behaviour != null)
				{
					// The panel closes itself when the Play state finishes.
					behaviour.GetExitPromise(PlayHash).Then(() => Close(null));
				}
			}
		}
		
		public void AdjustUIToScreenSize(ICanvasScreenManager canvasScreenManager)
		{
			// Divides the current scale, so each call compounds on the last.
			transform.localScale /= canvasScreenManager.GoldenAspectRatio;
		}
		
		public void TriggerReward()
		{
			TriggerRewardSignal.Dispatch();
		}

		private void DrawPrizePart(BKResource prize, ResourceType type, ResourceTypeRichAmountView resourceView)
		{
			resourceView.gameObject.SafeSetActive(resourceView.Draw(prize, type));
		}
		
		private void SetUpPositions(BKResource prizes)
		{
			// Layout is skipped entirely if any pivot or anchor is unassigned.
			if (_rollPivot == null || _coinPivot == null || _gemPivot == null)
			{
				return;
			}

			if (_firstAnchor == null || _secondAnchor == null || _thirdAnchor == null)
			{
				return;
			}

			// Pivots take anchors in the order energy, gems, keys. Example: with energy and keys
			// only, the roll pivot goes to the first anchor and the coin pivot to the second; with
			// all three, they fill first, second and third. A single prize type uses the solo
			// position.
			RectTransform current = _firstAnchor;

			if (prizes.Energy > 0)
			{
				if (prizes.PremiumCurrency == 0 && prizes.Keys == 0f)
				{
					_rollPivot.anchoredPosition = GetSoloPrizePosition();
					return;
				}

				_rollPivot.anchoredPosition = current.anchoredPosition;
				current = _secondAnchor;
			}

			if (prizes.PremiumCurrency > 0)
			{
				if (prizes.Energy == 0 && prizes.Keys == 0f)
				{
					_gemPivot.anchoredPosition = GetSoloPrizePosition();
					return;
				}
				
				_gemPivot.anchoredPosition = current.anchoredPosition;
				if (current == _firstAnchor)
				{
					current = _secondAnchor;
				}
				else
				{
					current = _thirdAnchor;
				}
			}

			if (prizes.Keys > 0f)
			{
				if (prizes.Energy == 0 && prizes.PremiumCurrency == 0)
				{
					_coinPivot.anchoredPosition = GetSoloPrizePosition();
				}
				else
				{
					_coinPivot.anchoredPosition = current.anchoredPosition;
				}
			}
		}

		private Vector2 GetSoloPrizePosition()
		{
			// Example: a first anchor at y 100 and a third at y -100 give y 0, with x taken from
			// the third anchor.
			Vector2 anchor = _thirdAnchor.anchoredPosition;
			anchor.y = _firstAnchor.anchoredPosition.y + (_thirdAnchor.anchoredPosition.y - _firstAnchor.anchoredPosition.y) / 2f;
            
			return anchor;
		}
	}
}
