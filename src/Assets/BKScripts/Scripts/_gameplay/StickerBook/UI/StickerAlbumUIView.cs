/*
 * Drives the sticker album screen. On open it builds an index paper and one sticker-set paper,
 * slides the album in, and waits for the cover animation before resolving a promise. User actions
 * and page flip results are passed out as events for outside listeners. Special pages such as
 * duplicates or tutorial are appended to the end of the book and tracked on a stack. Flipping back
 * to a page's recorded return paper removes it and restores the previous top buttons. The top
 * button groups slide in and out through show/hide presets and are locked while hidden or leaving.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MideRel.Extensions;
using strange.extensions.mediation.impl;
using UnityEngine;
using BoardKings.GUI.Counter;
using DG.Tweening;
using BoardKings.GUI.StickerBook.Duplicates;
using BoardKings.GUI.StickerBook.Tutorial;
using BoardKings.Preferences;
using BoardKings.StickerSystem;
using Utils.GUI;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using strange.extensions.injector.api;
using BoardKings.GUI.StickerBook.AnalyticsHelpers;
using BoardKings.Utils;
using BoardKings.Utils.GUI;
using BoardKings.Utils.Animation;
using RSG;
using BoardKings.Stickerbook;

namespace BoardKings.GUI.StickerBook
{
	public class StickerAlbumUIView : View, IUIPanel, IScreenUIAdjustable
	{
		#region events
		public event Action OnExitAlbum;
		public event Action<StickerBookOpenAlbumContext> OnOpenRequested;
		public event Action OnCloseRequested;
		public event Action OnTutorial;
		public event Action OnDuplicatesTutorial;
		public event Action OnDuplicates;
		public event Action OnBackAPage;
		public event Action<bool, int> OnBookStateChanged;
		public event Action<int> OnBookPaperFlipCanceled;
		public event Action<int, int> OnBookPaperFlipped;
		public event Action		 OnBookPaperFlipping;
		/// <summary>
		/// Unlike the members above, this is a plain delegate field, so outside code may assign or
		/// invoke it directly; while the panel is open it is raised from the book's start-drag
		/// callback.
		/// </summary>
		public Action 			 OnBookPaperStartDrag;
		#endregion

		#region public properties
		public StickerParallaxController StickerParallaxController
		{
			get
			{
				return _stickerParallaxController;
			}
		}

		public StickerScratchController StickerScratchController
		{
			get
			{
				return _stickerScratchController;
			}
		}

		public StickerSetSelectionScroller StickerSetSelectionScroller
		{
			get
			{
				return _setSelectionScroller;
			}
		}

		public AlbumBannerController BannerController
		{
			get
			{
				return _bannerController;
			}
		}

		public StickerDuplicateTradeButtonView TradeButtonView
		{
			get
			{
				return _tradeButtonView;
			}
		}

		public int PapersCount 
		{
			get 
			{ 
				return _book.papers.Length; 
			} 
		}

		public int CurrentPaperIndex 
		{ 
			get 
			{ 
				return _book.CurrentPaper;
			} 
		}

		public bool IsOnLastPaper 
		{ 
			get 
			{ 
				// With 3 papers this holds only at index 2; for an empty papers array the target
				// index is -1.
				return CurrentPaperIndex == PapersCount - 1;
			} 
		} 

		public bool IsOnDuplicatesPage
		{ 
			get 
			{ 
				// A paper counts as the duplicates page when the book returns a duplicates view
				// for that index; the tutorial check below works the same way.
				return GetDuplicatesPageView (CurrentPaperIndex) != null;
			} 
		} 

		public bool IsOnTutorialPage
		{ 
			get 
			{ 
				return GetTutorialPageView (CurrentPaperIndex) != null;
			} 
		}

		public AutoFlip BookFlipper
		{
			get
			{
				return this._bookFlipper;
			}
		}

		public GameObject StickerInSetPrefab
		{
			get
			{
				return _stickerInSetPrefab;
			}
		}
		#endregion

		private const string  				COVER_UNFOLD_TRIGGER = "START";
		private const string				COVER_OPEN_FRAME_EVENT = "AlbumCoverOpen";
		private static readonly int 		COVER_ANIMATION_OPEN_HASH = Animator.StringToHash("Open");
		/// <summary>
		/// OpenCloseBackCover writes these to the back cover's left offset: the first when open,
		/// the second when closed.
		/// </summary>
		private const int					BACK_COVER_OPEN_LEFT_OFFSET = -60;
		private const int					BACK_COVER_CLOSED_LEFT_OFFSET = 947;

		[SerializeField] private BKStickerBook 			_book;
		[SerializeField] private BKStickerBookFlipper 	_bookFlipper;
		[SerializeField] private GameObject				_album;
		[SerializeField] private RectTransform			_moveStartAnchor;
		[SerializeField] private Animator				_coverAnimator;
		[SerializeField] private GameObject				_duplicatesIndicator;
		[SerializeField] private StickerSetSelectionScroller _setSelectionScroller;
		[SerializeField] private StickerParallaxController _stickerParallaxController;
		[SerializeField] private StickerScratchController _stickerScratchController;
		[SerializeField] private ShowHideAnimationPreset _commonButtonsAnimation;
		[SerializeField] private ShowHideAnimationPreset _duplicateButtonsAnimation;
		[SerializeField] private ShowHideAnimationPreset _tutorialButtonsAnimation;
		[SerializeField] private GameObject	  _duplicatesButtonObject;
		[SerializeField] private GameObject	  _tutorialButtonObject;
		[SerializeField] private GameObject	  _exitButtonObject;
		[SerializeField] private GameObject	  _tutorialPulseObject;
		[SerializeField] private AlbumBannerController _bannerController;
		[SerializeField] private StickerDuplicateTradeButtonView _tradeButtonView;
		[SerializeField] private GameObject _stickerInSetPrefab;
		[SerializeField] private GameObject _leftPageBackground;

		[SerializeField] private AnimationEventDelegator _animationEventDelegator;
		[SerializeField] private GameObject 			 _backCover;


		[Header ("Dynamic content")]
		//Dynamic content serialized fields
		[SerializeField] UnityEngine.SpriteRenderer		_albumLogoSprite;
		[SerializeField] UnityEngine.SpriteRenderer[] 	_albumLogoPatternSprites;
		[SerializeField] UnityEngine.MeshRenderer		_albumMesh;
		[SerializeField] Image 							_coverBack;
		/// <summary>
		/// Captured in Initialize before the album is parked at the start anchor; OpenAlbum tweens
		/// back to its x and AdjustUIToScreenSize shifts from it.
		/// </summary>
		Vector2		 _albumOriginPosition;
		/// <summary>
		/// Created by each OpenAlbum call, then resolved and cleared when the cover leaves its Open
		/// state.
		/// </summary>
		Promise		 _coverOpenPromise;
		BasicAnimationState _coverAnimationBehavior;
		/// <summary>
		/// One entry per special page currently in the book, newest on top: the paper to return to,
		/// the added paper's index, and the action that shows its buttons.
		/// </summary>
		Stack<PaperTransitionLog> _paperTransitionLogsStack = new Stack<PaperTransitionLog>();

		protected override void Start()
		{
			// All three top button groups start hidden with no animation, before the base Start
			// runs.
			ShowHideTopButtons (new AlbumButtonState(false, true), new AlbumButtonState(false, true), new AlbumButtonState(false, true));
			base.Start ();
		}
		#region IUIPanel
		/// <summary>
		/// Resets the book and parks the album at the move-start anchor, first remembering its
		/// laid-out position. OpenAlbum slides the album back to that position, so this must run
		/// first.
		/// </summary>
		public void Initialize(object context)
		{
			_book.ClearBook ();
			_bookFlipper.AutoStartFlip = false;
			_book.interactable = true;
			RectTransform albumRectTransform = (RectTransform)_album.transform;
			if(albumRectTransform != null)
			{
				_albumOriginPosition = albumRectTransform.anchoredPosition;
				albumRectTransform.anchoredPosition = _moveStartAnchor.anchoredPosition;
			}
		}

		/// <summary>
		/// The context is cast to StickerBookOpenAlbumContext, so listeners receive null for any
		/// other type. The flipping and drag handlers attached here are detached in Close.
		/// </summary>
		public void Open(object context)
		{
			GameObjectUtils.SafeSetActive (_leftPageBackground, false);

			BuildAlbum();

			OpenCloseBackCover(false);

			this.OnOpenRequested.SafeInvoke(context as StickerBookOpenAlbumContext);
			_book.OnBookPageFlipping += OnBookPageFlipping;
			_book.OnBookPaperStartDrag += OnBookStartDrag;
		}

		/// <summary>
		/// Moves only the left edge of the back cover's rect; its bottom offset is kept as it is.
		/// </summary>
		public void OpenCloseBackCover(bool open)
		{
			RectTransform albumRectTransform = (RectTransform)_backCover.transform;

			albumRectTransform.offsetMin = new Vector2(open ? BACK_COVER_OPEN_LEFT_OFFSET : BACK_COVER_CLOSED_LEFT_OFFSET, albumRectTransform.offsetMin.y);	
		}

		/// <summary>
		/// The returned promise resolves when the cover animator leaves its Open state. Steps: jump
		/// to the start anchor, tween x to the remembered origin over 0.75 seconds, then fire the
		/// unfold trigger. The back cover opens on the animation's open frame event.
		/// </summary>
		public IPromise OpenAlbum()
		{
			_coverOpenPromise = new Promise();

			_coverAnimationBehavior = _coverAnimator.GetBehaviour<BasicAnimationState>();
			// Without this behaviour no listener is added, and the returned promise stays pending.
			if(_coverAnimationBehavior != null)
			{
				// OnCoverAnimationStateExit removes this listener once the Open state exits, so
				// repeated calls do not pile up listeners.
				_coverAnimationBehavior.ExitSignal.AddListener(OnCoverAnimationStateExit);
			}

			RectTransform albumRectTransform = (RectTransform)_album.transform;
			if(albumRectTransform != null)
			{
				albumRectTransform.anchoredPosition = _moveStartAnchor.anchoredPosition;

				_animationEventDelegator.GetPromiseToAnimationEvent(COVER_OPEN_FRAME_EVENT).Then(() => {
					OpenCloseBackCover(true);
				});

				albumRectTransform.DOAnchorPosX(_albumOriginPosition.x, duration: 0.75f).SetEase(Ease.OutCubic).OnComplete(()=>
				{
					_coverAnimator.SetTrigger(COVER_UNFOLD_TRIGGER);
				});
			}
			return _coverOpenPromise;
		}

		/// <summary>
		/// Raises OnCloseRequested first, then detaches the book handlers that Open attached.
		/// </summary>
		public void Close(object context)
		{
			this.OnCloseRequested.SafeInvoke();
			_book.OnBookPageFlipping -= OnBookPageFlipping;
			_book.OnBookPaperStartDrag -= OnBookStartDrag;
		}


		#endregion

		#region public methods

		/// <summary>
		/// notifies "outer" services to close album
		/// </summary>
		public void Exit()
		{
			this.OnExitAlbum.SafeInvoke();
		}

		/// <summary>
		/// notifies "outer" services to go back one book paper
		/// </summary>
		public void BackAPage()
		{
			this.OnBackAPage.SafeInvoke();
		}

		/// <summary>
		/// notifies "outer" services to show tutorial
		/// </summary>
		public void ShowTutorial()
		{
			this.OnTutorial.SafeInvoke();
		}

		public void ShowDuplicatesTutorial()
		{
			this.OnDuplicatesTutorial.SafeInvoke();
		}

		/// <summary>
		/// notifies "outer" services to show duplicates
		/// </summary>
		public void ShowAlbumDuplicates()
		{
			this.OnDuplicates.SafeInvoke();
		}

		/// <summary>
		/// Adds new paper to the BKStickerBook.
		/// </summary>
		public void AddPaper()
		{
			_book.AddStickerSetPaper();
		}

		/// <summary>
		/// Adds number of new paper to the BKStickerBook.
		/// </summary>
		/// <param name="papersCount">Papers count.</param>
		public void AddPapers(int papersCount)
		{
			_book.AddPapers(papersCount);
		}

		/// <summary>
		/// Sets the last book paper.
		/// </summary>
		/// <param name="lastPaperIndex">Last paper index.</param>
		public void SetLastBookPaper(int lastPaperIndex)
		{
			_book.SetLastBookPaper(lastPaperIndex);
		}

		/// <summary>
		/// Clears the BKStickerBook.
		/// </summary>
		public void ClearBook()
		{
			// Rebind resets the cover animator, and Update(0) applies that reset at once, so the
			// cover is back in its default pose before the papers are cleared.
			ShowHideTopButtons (new AlbumButtonState(false, true), new AlbumButtonState(false, true), new AlbumButtonState(false, true));

			_coverAnimator.Rebind();
			_coverAnimator.Update(0);
			_book.ClearBook();
		}

		/// <summary>
		/// Sets the duplicates counter.
		/// </summary>
		/// <param name="count">Count.</param>
		public void SetDuplicatesCounter(int count)
		{
			// Only shows or hides the indicator; zero or negative counts hide it.
			_duplicatesIndicator.SetActive(count > 0);
		}

		public void AddAndShowDuplicatesPage()
		{
			// The callback shows the duplicates group animated and gives the other two groups
			// default states. It also runs again when a later special page closes and this one is
			// back on top.
			AddAndShowSpecialPage(_book.DuplicatesPagePrefab, "Duplicates_{0}", ()=> 
				{ 
					ShowHideTopButtons (new AlbumButtonState(true, false), new AlbumButtonState(), new AlbumButtonState());   
				}
			);
		}

		public void AddAndShowTutorialPage()
		{
			AddAndShowSpecialPage(_book.TutorialPagePrefab, "Tutorial_{0}", ()=> 
				{
					ShowHideTopButtons (new AlbumButtonState(), new AlbumButtonState(true, false), new AlbumButtonState());  	
				}
			);
		}

		/// <summary>
		/// Removes nothing directly: it flips left to the top entry's return paper, and
		/// HandlePageFlipEnded removes the special paper when the flip lands. Example: current
		/// paper 4 and return index 1 give a 3-page flip. Does nothing when no special page is
		/// open.
		/// </summary>
		public void RemoveLastSpecialPage()
		{
			if(_paperTransitionLogsStack.IsNullOrEmpty())
			{
				return;
			}

			int forwardPagesToGo = CurrentPaperIndex - _paperTransitionLogsStack.Peek().BackIndex;
			_bookFlipper.FlipLeftPage(forwardPagesToGo);
		}

		public StickerAlbumSetSelectionView GetIndexPageSetSelectionView()
		{
			return _book.GetStickerAlbumSetSelectionView();
		}

		public StickerAlbumHeaderView GetIndexPageHeaderView()
		{
			return _book.GetAlbumHeaderView();
		}

		public StickerBookTutorialView GetTutorialPageView(int pageIndex) 
		{
			return _book.GetTutorialPageView (pageIndex);
		}

		public StickerDuplicatesView GetDuplicatesPageView(int pageIndex) 
		{
			return _book.GetDuplicatesPageView (pageIndex);
		}

		public StickerSetDriver GetStickerSetDriverForPaper(int pageIndex)
		{
			return _book.GetStickersSetDriver (pageIndex);
		}

		public StickerSetNavigationView GetStickerSetNavigationForPaper(int pageIndex)
		{
			return _book.GetStickerSetNavigation (pageIndex);
		}

		public StickerSetHeaderView GetStickerSetHeaderForPaper(int pageIndex)
		{
			return _book.GetStickerSetHeader (pageIndex);
		}

		/// <summary>
		/// Landing on the top entry's return index removes that special paper, pops its entry and
		/// makes the book interactable again. Then either the common buttons return (stack empty)
		/// or the next entry's show action runs. Otherwise, landing on the top entry's own paper
		/// runs its show action. That is how a newly added page shows its buttons after the forward
		/// flip.
		/// </summary>
		public void HandlePageFlipEnded(int newPaperIndex, int previousPaperIndex)
		{
			bool returnedFromSpecialPage = false;
			if(!_paperTransitionLogsStack.IsNullOrEmpty())
			{
				if(newPaperIndex == _paperTransitionLogsStack.Peek().BackIndex)
				{
					_book.RemovePaper(_paperTransitionLogsStack.Peek().PaperIndex);
					_paperTransitionLogsStack.Pop();
					
					_book.interactable = true;

					if(_paperTransitionLogsStack.IsNullOrEmpty())
					{
						ShowHideTopButtons (new AlbumButtonState(), new AlbumButtonState(), new AlbumButtonState(true, false));
					}
					else
					{
						_paperTransitionLogsStack.Peek().OnShowAction.SafeInvoke();
					}	

					returnedFromSpecialPage = true;
				}
			}
			// The flag stops the show action running twice. Example: duplicates is paper 2 and a
			// tutorial opened from it is paper 3 with return index 2. Returning to 2 pops the
			// tutorial and runs the duplicates action. Without the flag, 2 would also match the
			// new top's paper index and run the action again.
			if(!returnedFromSpecialPage && !_paperTransitionLogsStack.IsNullOrEmpty())
			{
				if(newPaperIndex == _paperTransitionLogsStack.Peek().PaperIndex)
				{
					_paperTransitionLogsStack.Peek().OnShowAction.SafeInvoke();
				}
			}

			// Shown for any paper after the first.
			GameObjectUtils.SafeSetActive (_leftPageBackground, newPaperIndex > 0);
			this.OnBookPaperFlipped.SafeInvoke(newPaperIndex, previousPaperIndex);
		}

		public void HandlePageFlipCanceled(int canceledPaperIndex)
		{
			GameObjectUtils.SafeSetActive (_leftPageBackground, canceledPaperIndex > 1);
			this.OnBookPaperFlipCanceled.SafeInvoke(canceledPaperIndex);
		}

		public void HandlePageFlipStart(int newPaperIndex)
		{
			GameObjectUtils.SafeSetActive (_leftPageBackground, newPaperIndex > 1);

			this.OnBookStateChanged.SafeInvoke(true, newPaperIndex);
		}

		/// <summary>
		/// Scales the album uniformly by the inverse of the golden aspect ratio. When the relative
		/// aspect ratio is below 1, it also shifts the album right by DependancyWidth times the
		/// shortfall and gives the book the same offset. Example: width 1000 and ratio 0.8 add 200
		/// to the origin x. This relies on the origin stored in Initialize.
		/// </summary>
		public void AdjustUIToScreenSize(ICanvasScreenManager canvasScreenManager)
		{
			float relAspectRatio = canvasScreenManager.RelativeAspectRatio;
			float specAspectRatio = 1 / canvasScreenManager.GoldenAspectRatio;

			Vector3 scale = new Vector3 (specAspectRatio, specAspectRatio, 1);
			_album.transform.localScale = scale;

			if(relAspectRatio < 1)
			{
				Vector2 albumNewPosition = _albumOriginPosition;
				float dependanceWidthOffset = canvasScreenManager.DependancyWidth * (1 - relAspectRatio);
				albumNewPosition.x = _albumOriginPosition.x + dependanceWidthOffset;
				_book.BookOffsetX = dependanceWidthOffset;

				// Sets localPosition rather than anchoredPosition, and the Vector2 conversion sets
				// z to 0.
				_album.transform.localPosition = albumNewPosition;
			}

			this._setSelectionScroller.AdjustUIToScreenSize(canvasScreenManager);
		}

		public void ShowHideDuplicateButton(bool doShow)
		{
			_duplicatesButtonObject.SafeSetActive (doShow);
		}

		public void ShowHideCommonButtons(bool showHideTrade, bool showHideHelp, bool shouldAnimate)
		{
			_duplicatesButtonObject.SafeSetActive (showHideTrade);
			_tutorialButtonObject.SafeSetActive (showHideHelp);
		}

		public void EnablePagingInteraction(bool doEnable)
		{
			_book.EnablePagingInteraction (doEnable);
		}

		public void LockUnLockAlbumPageTabButtons(bool lockDuplicate)
		{
			LockUnlockUiTabButtons (_commonButtonsAnimation, lockDuplicate);
		}

		public void LockUnLockAlbumDuplicatesPageButtons(bool lockButtons)
		{
			LockUnlockUiTabButtons (_duplicateButtonsAnimation, lockButtons);
		}

		/// <summary>
		/// Applies only the assets that are present. A null logo or material keeps the current one,
		/// while a null pattern hides every pattern sprite. The cover colour is always applied. A
		/// null assets object changes nothing.
		/// </summary>
		public void SetAlbumVisuals(StickerAlbumBookAssets assets)
		{
			if(assets == null)
			{
				return;
			}

			if( assets.CoverLogo != null )
			{
				_albumLogoSprite.sprite = assets.CoverLogo;
			}


			if(assets.AlbumMaterial != null)
			{
				_albumMesh.material = assets.AlbumMaterial;
			}

			if(assets.CoverPattern != null)
			{
				for(int i = 0; i < _albumLogoPatternSprites.Length; i++)
				{
					_albumLogoPatternSprites[i].sprite = assets.CoverPattern;
					_albumLogoPatternSprites[i].size = assets.CoverPatternSize;
					_albumLogoPatternSprites[i].gameObject.SetActive(true);
				}
			}
			else
			{
				for(int i = 0; i < _albumLogoPatternSprites.Length; i++)
				{
					_albumLogoPatternSprites[i].gameObject.SetActive(false);
				}
			}

			_coverBack.color = assets.CoverColor;

		}

		/// <summary>
		/// Each group tweens on its own: Enabled picks show or hide, and Immediate makes the tween
		/// take zero seconds.
		/// </summary>
		public void ShowHideTopButtons(AlbumButtonState duplicates, AlbumButtonState tutorial, AlbumButtonState common)
		{
			ShowHideButtons (duplicates.Enabled, _duplicateButtonsAnimation, duplicates.Immediate);
			ShowHideButtons (tutorial.Enabled, _tutorialButtonsAnimation, tutorial.Immediate);
			ShowHideButtons (common.Enabled, _commonButtonsAnimation, common.Immediate);
		}

		public GameObject GetTutorialObject()
		{
			return _tutorialButtonObject.gameObject;
		}

		public void SetTutorialPulse(bool setActive)
		{
			_tutorialPulseObject.SafeSetActive (setActive);
		}
		#endregion

		#region private methods

		/// <summary>
		/// Appends the prefab as the new last paper, records where to come back to, makes the book
		/// non-interactable and flips forward. Example: on paper 1 of 3, the new paper is index 3
		/// and the flip covers 2 pages. The show action runs from HandlePageFlipEnded once the flip
		/// lands on the new paper.
		/// </summary>
		private void AddAndShowSpecialPage(GameObject prefab, string nameFormat, Action onShowAction = null)
		{
			// Read before the paper is added, so the return index is the paper the user was on.
			int currentPaperIndex = CurrentPaperIndex;
			_book.AddPaper(prefab, 0, nameFormat);

			int newPaperIndex = PapersCount - 1;
			_paperTransitionLogsStack.Push(new PaperTransitionLog{
				BackIndex = currentPaperIndex,
				PaperIndex = newPaperIndex,
				OnShowAction = onShowAction
			});

			// Set back to interactable only by HandlePageFlipEnded, when the book returns to the
			// recorded index.
			_book.interactable = false;

			int forwardPagesToGo = newPaperIndex - _book.currentPaper;
			_bookFlipper.FlipRightPage(forwardPagesToGo);
		}


		private void LockUnlockUiTabButtons(ShowHideAnimationPreset animationPreset, bool lockButtons)
		{
			if(animationPreset == null || animationPreset.Target == null)
			{
				return;
			}

			UIUtils.SetIsChildrenInteractive(animationPreset.Target.gameObject, !lockButtons);
		}

		/// <summary>
		/// Hiding locks the group's buttons before the tween starts, and showing unlocks them only
		/// when the tween completes, so they are not clickable while moving. Only the y of the
		/// preset position is used. A null preset or target is ignored.
		/// </summary>
		private void ShowHideButtons(bool doShow, ShowHideAnimationPreset animationPreset, bool immediate = false)
		{
			if(animationPreset == null || animationPreset.Target == null)
			{
				return;
			}

			if(!doShow)
			{
				LockUnlockUiTabButtons(animationPreset, true);
			}

			Vector3 targetPosition = doShow ? animationPreset.ShowPosition : animationPreset.HidePosition;
			float animationDuration = doShow ? animationPreset.ShowDuration : animationPreset.HideDuration; 
			Ease animationEase = doShow ? Ease.OutQuad : Ease.InQuad;

			animationPreset.Target.DOAnchorPosY(targetPosition.y, immediate ? 0 : animationDuration).SetEase(animationEase).SetRelative(false).OnComplete(()=>{
				if(doShow)
				{	
					LockUnlockUiTabButtons(animationPreset, false);
				}
			});
		}

		/// <summary>
		/// Only the Open state's exit resolves the promise; exits from other states are ignored and
		/// the listener stays attached. Clearing the field lets the next OpenAlbum start a fresh
		/// promise.
		/// </summary>
		private void OnCoverAnimationStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{	
			if(stateInfo.shortNameHash == COVER_ANIMATION_OPEN_HASH)
			{
				if(_coverAnimationBehavior != null)
				{
					_coverAnimationBehavior.ExitSignal.RemoveListener(OnCoverAnimationStateExit);
				}

				_coverOpenPromise.Resolve();
				_coverOpenPromise = null;
			}
		}
		#endregion

		#region utils
		/// <summary>
		/// Gives papers 0 (index) and 1 (first sticker set), with the flip range set to 0..1 and
		/// the current paper set to the index.
		/// </summary>
		private void BuildAlbum()
		{
			_book.AddIndexPaper ();

			_book.AddStickerSetPaper ();

			_book.StartFlippingPaper = 0;
			_book.EndFlippingPaper = 1;
			_book.currentPaper = 0;
		}
		#endregion

		#region event handling
		private void OnBookPageFlipping()
		{
			this.OnBookPaperFlipping.SafeInvoke();
		}

		private void OnBookStartDrag()
		{
			this.OnBookPaperStartDrag.SafeInvoke();
		}
		#endregion

		#region public nested type
		/// <summary>
		/// Target is tweened on anchored y only, so the x and z of both positions have no effect.
		/// </summary>
		[Serializable]
		public class ShowHideAnimationPreset
		{
			public RectTransform Target;
			public Vector3 HidePosition;
			public Vector3 ShowPosition;

			public float ShowDuration;
			public float HideDuration;
		}

		/// <summary>
		/// Being a struct, each Peek returns a copy; entries are never changed after being pushed.
		/// </summary>
		[Serializable]
		private struct PaperTransitionLog
		{
			public int BackIndex;
			public int PaperIndex;
			public Action OnShowAction;
		}
		#endregion
	}
}
