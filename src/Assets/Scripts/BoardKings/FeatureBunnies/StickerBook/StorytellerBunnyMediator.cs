/*
 * Mediates the sticker book storyteller bunny. After construction it waits once for the service's
 * ShowStoryteller signal, then places the bunny at its end location and applies quest visibility.
 * During the first-time flow it also hooks the popup displayer, so a sort signal fires 0.1 s after
 * the popup queue empties. Activation requests open the bag, mark the storyteller as seen, and
 * notify activation near the end of the bag animation. Deactivation closes the bag and turns the
 * sticker book camera off after the clip length. The quest shows only while the album is active.
 */
using BoardKings.QuestBunnies;
using BoardKings.Audio.SFX;
using BoardKings.GUI.Popup;
using BoardKings.Utils.DelayDispatch;
using strange.extensions.mediation.impl;
using BoardKings.Quests;
using BoardKings.Utils;
using BoardKings.GameCamera;
using BoardKings.StickerSystem.Services;

namespace BoardKings.FeatureBunnies
{
    public class StorytellerBunnyMediator : BaseActorBunnyMediator
	{
        [Inject]
        public StorytellerBunnyView StorytellerBunnyView { get; private set; }
        [Inject]
        public SetStorytellerSortSignal SetStorytellerSortSignal { get; private set; }
        [Inject]
        public IDelayedDispatcher DelayedDispatcher { get; private set; }
        [Inject]
        public IStickerBookService StickerBookService { get; private set; }
        [Inject]
        public ISFXManager SFXManager { get; private set; }
        [Inject]
        public IRootCameraController RootCameraController { get; private set; }
        public override BaseQuestBunnyView MediatedView => StorytellerBunnyView;
		public override BaseActorBunnyView DependencyBunnyMediatedView => StorytellerBunnyView;

		private bool _firstTime;
		private string _enterAnimationDelayToken = null;
		private IPopupManagerDisplayer _displayer;

		[PostConstruct]
		public void Initialize()
		{
			// Captured once at construction and cleared on the first activation, so only that
			// activation passes true to OpenBag.
			_firstTime = !StickerBookService.WasStorytellerSeenInThisAlbum;
			// AddOnce runs OnInitialize only for the next dispatch.
			StickerBookService.ShowStoryteller.AddOnce(OnInitialize);
		}

		public void OnInitialize()
		{
			StorytellerBunnyView.IsAlbumActive = StickerBookService.IsStickerBookActive;
            StorytellerBunnyView.SetPosition(MediatedView.EndLocation);
            SetQuestVisibilty();

			if (StickerBookService.IsFTUE)
			{
				DisplayManagerExecute();
			}
        }

		public override void OnRegister()
		{
			StorytellerBunnyView.ActivationRequested += OnActivationRequested;
			StorytellerBunnyView.DeactivationRequested += OnDeactivationRequested;
			StorytellerBunnyView.OnOffStateChanged += OnOnOffStateChanged;
			StorytellerBunnyView.OnSkipRequested += SkipRequested;
			StickerBookService.AlbumTimeExpired += OnAlbumExpiredHappened;
			base.OnRegister();
		}

		public override void OnRemove()
		{
			StorytellerBunnyView.ActivationRequested -= OnActivationRequested;
			StorytellerBunnyView.DeactivationRequested -= OnDeactivationRequested;
			StorytellerBunnyView.OnOffStateChanged -= OnOnOffStateChanged;
			StorytellerBunnyView.OnSkipRequested -= SkipRequested;
			StickerBookService.AlbumTimeExpired -= OnAlbumExpiredHappened;
			base.OnRemove();
		}

        #region Popup handling
        [Deconstruct]
		public void Deconstructor()
		{
			// Also unhooks the popup queue handler when the queue never emptied while this
			// mediator lived.
			if (_displayer == null)
			{
				return;
			}

			_displayer.PopupQueueEmptiedAction -= SetStorytellerSortSignalDispatch;
			_displayer = null;
		}

		private void PopupManagerDisplayer(IPopupManagerDisplayer displayer)
		{
			_displayer = displayer;
			_displayer.PopupQueueEmptiedAction += SetStorytellerSortSignalDispatch;
		}

		private void SetStorytellerSortSignalDispatch()
		{
			// Unsubscribes itself, so the sort signal is scheduled only for the first time the
			// queue empties.
			if (_displayer != null)
			{
				_displayer.PopupQueueEmptiedAction -= SetStorytellerSortSignalDispatch;
			}

			DelayedDispatcher.Dispatch(() =>
			{
				SetStorytellerSortSignal.Dispatch();
			}, 0.1f);
        }


		private void DisplayManagerExecute()
		{
			DisplayManager.UseDisplayer<IPopupManagerDisplayer>(this, PopupManagerDisplayer);
		}
        #endregion

        private void OnActivationRequested()
		{
			RootCameraController.ToggleStickerBook(true);
			float wantedTime = StorytellerBunnyView.OpenBag(_firstTime, StorytellerBunnyView.IsAlbumActive);
			if (_firstTime)
			{
				_firstTime = false;
				StickerBookService.WasStorytellerSeenInThisAlbum = true;
			}

			// Activation is notified AnimationEndActivationDelay seconds before the bag animation
			// ends: with 2 s and 0.5 s, after 1.5 s; zero or less notifies immediately.
			float activationDelay = wantedTime - StorytellerBunnyView.AnimationEndActivationDelay;
			if (activationDelay > 0)
			{
				// The token lets SkipRequested cancel this pending activation.
				_enterAnimationDelayToken = DelayedDispatcher.Dispatch(() =>
				{
					StorytellerBunnyView.NotifyActivated();
					StorytellerBunnyView.SetSkipHitBoxEnabledState( false );
				}, activationDelay);
			}
			else
			{
				StorytellerBunnyView.NotifyActivated();
				StorytellerBunnyView.SetSkipHitBoxEnabledState( false );
			}
        }

		private void OnDeactivationRequested(bool immediate = false)
		{
			float clipLength = StorytellerBunnyView.CloseBag(immediate, StorytellerBunnyView.IsAlbumActive);
			SFXManager.Play("StickerBookCloseBag");
			StorytellerBunnyView.SetSkipHitBoxEnabledState( false );
			var delay = new DelayedDispatcher();
			// The sticker book camera is switched off only after the close clip's length has
			// passed.
			delay.Dispatch(() => RootCameraController.ToggleStickerBook(false), clipLength);
        }

		private void OnOnOffStateChanged()
		{
			SetQuestVisibilty();
			// The service's visibility flag follows the same rule used for the quest.
			StickerBookService.IsStorytellerVisible = ShouldShowQuest();
		}

		protected override bool ShouldShowQuest()
		{
			// Album expiry clears IsAlbumActive, which this rule then reads.
			return base.ShouldShowQuest() && StorytellerBunnyView.IsAlbumActive;
		}

		private void OnAlbumExpiredHappened()
		{
			StorytellerBunnyView.IsAlbumActive = false;
		}

		private void SkipRequested()
		{
			StorytellerBunnyView.PlayIdleStateImmediately(StorytellerBunnyView.IsAlbumActive);
			// Uses the token saved by OnActivationRequested; it stays null until a delayed
			// activation has been scheduled.
			DelayedDispatcher.Cancel(_enterAnimationDelayToken, cancelDispatch:true);
		}
    }
}
