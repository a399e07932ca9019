/*
 * Mediates the reward payout of a sticker completion panel. OnOpenRequested locks visual resource
 * updates and picks one of two paths. On the player's own board with the storyteller visible, the
 * prize is shown flying from the storyteller when the panel closes. Otherwise, the view's reward
 * trigger sends a shop fly effect for each resource type from the panel's anchors. The lock is
 * released either by the delayed NotifyResourceUpdate or right away on close when no storyteller
 * effect runs; closing also resolves any pending exit promise and hides the view.
 */
using BoardKings.Audio.SFX;
using BoardKings.Board;
using BoardKings.Economy;
using BoardKings.GUI.ResourceChangeIndicator;
using BoardKings.GUI.ResourceChangeIndicator.Signals;
using BoardKings.GUI.Shop.Communication.Signals;
using BoardKings.ResourcesIndication;
using BoardKings.Services;
using BoardKings.StickerSystem.Services;
using BoardKings.Types;
using BoardKings.Utils.DelayDispatch;
using BoardKings.Utils.GUI;
using BoardKings.Utils.StrangeIOC;
using RSG;
using UnityEngine;
using Utils.GUI;

namespace BoardKings.StickerSystem
{
	public abstract class BaseStickerCompletionMediator<TView, TContext> : BaseMediator<TView>
		where TView : BaseStickerCompletionView<TContext>
		where TContext : class, IStickerPrizeRewards
	{
		/// <summary>
		/// Seconds added, for each non-zero resource type, before the storyteller path refreshes
		/// resources.
		/// </summary>
		private const float A_TO_B_INTER_TIME = 0.25f;
		/// <summary>
		/// Seconds from NotifyResourceUpdate until the lock is released and the visual totals
		/// refresh.
		/// </summary>
		private const float A_TO_B_DELAY_TIME = 2.25f;
		private const float INDICATE_SCALE = 1.5f;
		
		[Inject] public UIPanelClosedSignal UIPanelClosedSignal { get; private set; }
		[Inject] public UIPanelOpenedSignal UIPanelOpenedSignal { get; private set; }
		[Inject] public ShopResourceBoughtSignal ShopResourceBoughtSignal { get; private set; }
		[Inject] public ICanvasScreenManager CanvasScreenManager { get; private set; }
		[Inject] public IResourcesIndicationServiceUpdator ResourcesIndicationService { get; private set; }
		[Inject] public IResourcesModel ResourcesModel { get; private set; }
		[Inject] public IDelayedDispatcher DelayedDispatcher { get; private set; }
		[Inject] public IBKLocatorService BKLocatorService { get; private set; }
		[Inject] public IBKEventService BKEventService { get; private set; }
		[Inject] public ISFXManager SFXManager { get; private set; }
		[Inject] public IStickerBookService StickerBookService { get; private set; }
		[Inject] public IBoardModel BoardModel { get; private set; }

		protected IStickerPrizeRewards _rewards;
		/// <summary>
		/// Resolved once and cleared on close, so anything chained on it continues after the panel
		/// is dismissed.
		/// </summary>
		protected RSG.Promise _exitPromise;
		protected bool _shouldIndicatePrizeFromStoryTeller;

		public override void OnRegister()
		{
			base.OnRegister();

			MediatedView.OnOpenSignal.AddListener(OnOpenRequested);
			MediatedView.OnCloseSignal.AddListener(OnCloseRequested);
			
			MediatedView.AdjustUIToScreenSize(CanvasScreenManager);
		}

		public override void OnRemove()
		{
			base.OnRemove();

			MediatedView.OnOpenSignal.RemoveListener(OnOpenRequested);
			MediatedView.OnCloseSignal.RemoveListener(OnCloseRequested);
		}

		public virtual void OnCloseRequested()
		{
			// Removing the listener first keeps a late trigger from sending the fly effects after
			// the close payout.
			MediatedView.TriggerRewardSignal.RemoveListener(ProduceRewardFromTrigger);
			Vector3 anchor = BKLocatorService.GetLocation(BKLocationType.StoryTeller);

			BKResource prize = _rewards.GainedResources;
			
			ProduceReward(anchor, prize);

			
			if(_exitPromise != null)
			{
				_exitPromise.Resolve();
				_exitPromise = null;
			}

			MediatedView.SetActiveState(false);
		}

		private void ProduceRewardFromTrigger()
		{
			// On the storyteller path the prize is shown on close instead, so the trigger does
			// nothing.
			if (_shouldIndicatePrizeFromStoryTeller)
			{
				return;
			}

			BKResource prize = _rewards.GainedResources;

			if (prize.Energy > 0)
			{
				ShopResourceBoughtSignal.Dispatch(
					new ShopResourceBoughtSignalContext
					{
						Type = ResourceType.Energy,
						ResourceVisualAmount = prize.Energy,
						WorldPosition = MediatedView.EnergyAnchor.position
					});
			}

			if (prize.PremiumCurrency > 0)
			{
				ShopResourceBoughtSignal.Dispatch(
					new ShopResourceBoughtSignalContext
					{
						Type = ResourceType.Gems,
						ResourceVisualAmount= prize.PremiumCurrency,
						WorldPosition = MediatedView.GemsAnchor.position
					});
			}

			// Keys fly from CoinsAnchor.
			if (prize.Keys > 0)
			{
				ShopResourceBoughtSignal.Dispatch(
					new ShopResourceBoughtSignalContext
					{
						Type = ResourceType.Keys,
						ResourceVisualAmount = prize.Keys,
						WorldPosition = MediatedView.CoinsAnchor.position
					});
			}
			
			NotifyResourceUpdate(prize);
		}
		
		/// <summary>
		/// The lock keeps resource counters from jumping to the new totals until a reward path
		/// releases it.
		/// </summary>
		protected virtual void OnOpenRequested(TContext context)
		{
			ResourcesModel.LockVisualUpdate = true;
			MediatedView.TriggerRewardSignal.AddListener(ProduceRewardFromTrigger);
			_shouldIndicatePrizeFromStoryTeller = BoardModel.IsOwnBoard && StickerBookService.IsStorytellerVisible;
		}

		/// <summary>
		/// With deltaUpdate the prize is applied as a visual delta; otherwise the model refreshes
		/// its visual totals.
		/// </summary>
		protected virtual void NotifyResourceUpdate(BKResource prize, bool deltaUpdate = false)
		{
			DelayedDispatcher.Dispatch(() =>
			{
				ResourcesModel.LockVisualUpdate = false;
				if (deltaUpdate)
				{
					ResourcesModel.ModifyResourcesVisualDelta(prize);
				}
				else
				{
					ResourcesModel.ModifyResourcesVisualy();
				}
			}, A_TO_B_DELAY_TIME);	
		}

		private void ProduceReward(Vector3 anchor, BKResource prize)
		{
			// in other case, without mini game, give player immediately prize without indication
			if (!_shouldIndicatePrizeFromStoryTeller || prize.IsZero)
			{
				ResourcesModel.LockVisualUpdate = false;
				return;
			}
			
			ShowRewardFromStoryTeller(anchor, prize);
		}
		
		private void ShowRewardFromStoryTeller(Vector3 anchor, BKResource prize)
		{
			Vector3 position = anchor;
			
			// Example: keys and gems but no energy give 0.5 s. The refresh then lands 2.25 s after
			// that, about 2.75 s after close.
			float delay = 0f;
			if (prize.Keys > 0)
			{
				delay += A_TO_B_INTER_TIME;
			}

			if (prize.PremiumCurrency > 0)
			{
				delay += A_TO_B_INTER_TIME;
			}

			if (prize.Energy > 0)
			{
				delay += A_TO_B_INTER_TIME;
			}
			
			DelayedDispatcher.Dispatch(() =>
			{
				NotifyResourceUpdate(prize);
				ResourcesIndicationService.IndicateResources(prize, new ResourceIndicationContext
				{
					WorldPosition = position,
					ShowIndication = false
				});
			}, delay);

			// This immediate indication shows the prize at 1.5 scale at the storyteller without
			// flying to the UI; the delayed one above passes ShowIndication false.
			ResourcesIndicationService.IndicateResources(prize, new ResourceIndicationContext
			{
				WorldPosition = position,
				AnimateToUI = false,
				Scale = INDICATE_SCALE
			});
		}
	}
}
