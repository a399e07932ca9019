/*
 * Lays out duplicate stickers as horizontally scrolling pages of eight and passes sticker picks on
 * to its listeners. Reload splits the sticker list into groups, destroys the old page objects,
 * instantiates one scroll item per group side by side and hands them to the scroll snapper. The
 * snapper then reports snapped and deactivated items back through ItemChanged and
 * RequestItemDeActivate. Each page item gets this controller as its delegate and reads its
 * stickers through GetDuplicatesStickersForPage. _selectedIndex, set on each snap, decides which
 * page Refresh updates.
 */
namespace BoardKings.GUI.StickerBook.Duplicates
{
	using BoardKings.GUI.Paging;
	using BoardKings.GUI.StickerBook.Model;
	using BoardKings.StickerSystem;
	using BoardKings.Utils.GUI;
	using MideRel.Extensions;
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using UnityEngine;

	public class StickerDuplicatesScrollContentController : BaseScrollContentController, IStickerDuplicatesPageDelegate
	{
		/// <summary>
		/// The item root as a RectTransform, so its content size can be set. It is null if the root
		/// is not a RectTransform.
		/// </summary>
		protected RectTransform _contentHolder
		{
			get
			{
				return _itemRoot as RectTransform;
			}
		}

		public event Action<string, bool> OnDuplicateStickerSelected;

		private const int GROUP_SIZE = 8;
		/// <summary>
		/// Sticker groups by page index, rebuilt on each Reload. _stickersToPageMap holds the
		/// reverse lookup.
		/// </summary>
		private List<List<StickerViewModel>> _pageStickers = new List<List<StickerViewModel>>();
		private Dictionary<StickerViewModel, int> _stickersToPageMap = new Dictionary<StickerViewModel, int>();
		private StickerDuplicatesScrollItemController[] _stickerDuplicatesScrollItemControllers;
		private FastPool _stickerPool;
		private Vector2 _screenSize;
		private int _selectedIndex;
		[SerializeField]
		private PageUIIndicatorController _pageUiIndicator;

		public int NumberOfDuplicatesPages
		{
			get
			{
				return _pageStickers.Count;
			}
		}

		private IStickerBookAssetProvider _assetProvider;
		public IStickerBookAssetProvider AssetProvider
		{
			get
			{
				return _assetProvider;
			}
		}

		private IStickerBookModel _stickerBookModel;
		public IStickerBookModel StickerBookModel
		{
			get
			{
				return _stickerBookModel;
			}
		}

		public void Initialize(List<StickerViewModel> stickers, FastPool stickerPool, IStickerBookAssetProvider assetProvider, IStickerBookModel stickerBookModel)
		{
			// A null or empty list returns before anything is stored, leaving the pool and
			// providers unset and no pages built.
			if (stickers.IsNullOrEmpty())
			{
				return;
			}
			_stickerPool = stickerPool;
			_assetProvider = assetProvider;
			_stickerBookModel = stickerBookModel;

			Reload(stickers);
		}

		public List<StickerViewModel> GetDuplicatesStickersForPage(int pageIndex)
		{
			// Indexes past the last page give null.
			return (pageIndex >= _pageStickers.Count) ? null : _pageStickers[pageIndex];
		}

		public StickerViewModel GetDuplicatesStickerForPage(int pageIndex, string stickerId)
		{
			var currentStickers = GetDuplicatesStickersForPage(pageIndex);
			// Returns the first sticker on that page whose definition id matches, or null if none
			// does.
			return currentStickers.FirstOrDefault(sticker => sticker.Definition.StickerId == stickerId);
		}

		public void HandleStickerDuplicateSelected(string stickerId, bool allDuplicates)
		{
			OnDuplicateStickerSelected.SafeInvoke(stickerId, allDuplicates);
		}

		public void Refresh(string stickerId)
		{
			// Only the page last reported as snapped is refreshed.
			StickerDuplicatesScrollItemController currentScreen = GetScreenItemController(_selectedIndex);
			if (currentScreen == null)
			{
				return;
			}

			currentScreen.Refresh(stickerId);
		}

		public void Reload(List<StickerViewModel> stickers)
		{
			// Listeners are detached first so snapper events raised while rebuilding and snapping
			// to page 0 do not reach the handlers. They are reattached at the end.
			RemoveListeners();

			MapStickersToPages(stickers);

			//Remove previously initilaized item nodes
			foreach (var child in _itemRoot.GetChildren())
			{
				// Destroy takes effect only later in the frame, so children are detached first and
				// the new pages are laid out without them.
				child.parent = null;
				Destroy(child.gameObject);
			}

			_pageUiIndicator.Initialize(_pageStickers.Count);
			//initialize new items
			_stickerDuplicatesScrollItemControllers = InitializePages(_pageStickers, _stickerPool, this);
			_scrollSnapper.Initialize(_stickerDuplicatesScrollItemControllers.Cast<ISnappingListItem>().ToList());
			SnapToPage(0);

			AddListeners();
		}

		public void RemoveListeners()
		{
			_scrollSnapper.ItemChanged.RemoveListener(OnDuplicatesScreenSnapped);
			_scrollSnapper.RequestItemDeActivate.RemoveListener(OnScreenDeactivated);
		}

		private void AddListeners()
		{
			_scrollSnapper.ItemChanged.AddListener(OnDuplicatesScreenSnapped);
			_scrollSnapper.RequestItemDeActivate.AddListener(OnScreenDeactivated);
		}

		//Called when snapping has ended and an item is deemed to be disactivated
		private void OnScreenDeactivated(int itemIndex)
		{
			StickerDuplicatesScrollItemController stickerDuplicatesScrollController = GetScreenItemController(itemIndex);
			if (stickerDuplicatesScrollController == null)
			{
				return;
			}

			stickerDuplicatesScrollController.OnDeactivated();
		}

		//Called when snapping has ended and an item is deemed to be active
		private void OnDuplicatesScreenSnapped(int itemIndex)
		{
			_selectedIndex = itemIndex;
			_pageUiIndicator.SetPage(itemIndex);
			StickerDuplicatesScrollItemController stickerDuplicatesScrollController = GetScreenItemController(itemIndex);
			if (stickerDuplicatesScrollController == null)
			{
				return;
			}

			stickerDuplicatesScrollController.SetSelected();
		}

		//Moves instantly to the page refreshing it in the process
		private void SnapToPage(int pageIndex)
		{
			var steppedPageIndex = 0;
			// An out-of-range page falls back to page 0. With no pages at all, the indicator and
			// content go to index 0.
			var pageController = GetScreenItemController(pageIndex) ?? GetScreenItemController(0);
			if (pageController != null)
			{
				steppedPageIndex = pageController.ItemIndex;
				pageController.Refresh(false);
			}


			_pageUiIndicator.SetPage(steppedPageIndex);
			_scrollSnapper.ApplyContentPositionToIndex(steppedPageIndex);
		}

		private StickerDuplicatesScrollItemController[] InitializePages(List<List<StickerViewModel>> pages, FastPool stickerPool, IStickerDuplicatesPageDelegate stickerDuplicatesPageDelegate)
		{
			var duplicatesPages = new StickerDuplicatesScrollItemController[pages.Count];
			// Pages are placed side by side, each at the previous page's x plus its width. Three
			// 600-wide items sit at 0, 600 and 1200, and the content becomes 1800 wide with the
			// last item's height.
			var position = Vector2.zero;
			_screenSize = Vector2.zero;
			for (int i = 0; i < pages.Count; i++)
			{
				var go = Instantiate(_genericItem, _itemRoot);
				var stickerDuplicatesScollerController = go.GetComponent<StickerDuplicatesScrollItemController>();
				// A prefab without the item controller is still placed, but it leaves a null entry
				// in the returned array.
				if (stickerDuplicatesScollerController != null)
				{
					stickerDuplicatesScollerController.Initialize(i, stickerPool, stickerDuplicatesPageDelegate);
				}

				var goTranform = go.transform as RectTransform;
				if (goTranform != null)
				{
					goTranform.localScale = Vector3.one;
					goTranform.localPosition = Vector3.zero;
					goTranform.anchoredPosition = new Vector2(position.x + _screenSize.x, 0f);
					_screenSize = goTranform.sizeDelta;

					position = goTranform.anchoredPosition;
				}

				duplicatesPages[i] = stickerDuplicatesScollerController;
			}
			_contentHolder.sizeDelta = position + _screenSize;
			return duplicatesPages;
		}

		private StickerDuplicatesScrollItemController GetScreenItemController(int itemIndex)
		{
			return (itemIndex >= 0 && _stickerDuplicatesScrollItemControllers.Length > itemIndex) ? _stickerDuplicatesScrollItemControllers[itemIndex] : null;
		}

		private void MapStickersToPages(List<StickerViewModel> stickers)
		{
			_pageStickers = new List<List<StickerViewModel>>();
			_stickersToPageMap = new Dictionary<StickerViewModel, int>();

			var stickerCount = stickers.Count;
			//Exact number of pags this collection will map to
			var pageLooperBounds = Mathf.CeilToInt(stickers.Count / (float)GROUP_SIZE);
			// 19 stickers give 3 pages starting at 0, 8 and 16, holding 8, 8 and 3 stickers. An
			// empty list gives no pages.
			for (int index = 0; index < pageLooperBounds; index++)
			{
				var startIndex = index * GROUP_SIZE;
				//We may groupsize or less number if there are not a multiple of GROUPSIZE
				var pageCount = Mathf.Min(GROUP_SIZE, stickerCount - startIndex);
				var page = stickers.GetRange(startIndex, pageCount);

				//Build map of page index
				page.ForEach(sticker =>
				{
					// A sticker object that appears more than once keeps the index of its last
					// page, because the indexer overwrites earlier entries.
					_stickersToPageMap[sticker] = (int)(index);
				});
				_pageStickers.Add(page);
			}
		}
	}
}
