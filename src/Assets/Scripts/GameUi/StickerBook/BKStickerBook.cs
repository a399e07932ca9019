/*
 * Builds and manages the pages of a sticker album on top of the BookPro page-flipping component.
 * Each Paper is a front and back GameObject instantiated from prefabs. Every add or remove copies
 * the papers array to a list, changes the list and passes it to UpdateBookWithPapers, which
 * replaces the array and refreshes the flip range. The drag overrides record where a drag starts,
 * and OnMouseRelease turns that into a delta that ShouldTweenBack uses to accept or reject the
 * flip. The flip handlers toggle each page's corner object and raise OnBookPageFlipping.
 */
namespace BoardKings.GUI.StickerBook
{
	using BoardKings.GUI.StickerBook.Duplicates;
	using BoardKings.GUI.StickerBook.Tutorial;
	using BoardKings.Utils;
	using MideRel.Extensions;
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using UnityEngine;

	public class BKStickerBook : BookPro
	{
		public const string DUPLICATES_PAGE_NAME_FORMAT = "Duplicates_{0}";
		public const string TUTORIAL_PAGE_NAME_FORMAT = "Tutorial_{0}";
		private const int INDEX_PAGE_PAPER_INDEX = 0;
		private const int SHADOW_WIDTH = 100;
		private const string CORNER_NAME = "corner";
		private const string SET_PAGE_NAME_FORMAT = "Set_{0}";
		private const string INDEX_PAGE_NAME_FORMAT = "Index_{0}";

		public event Action OnBookPageFlipping;

		public event Action OnBookPaperStartDrag;

		[Header("Index Page")]
		public GameObject IndexPagePrefab;

		[Header("Set Page")]
		public GameObject SetPagePrefab;

		[Header("Back Page")]
		public GameObject BackPagePrefab;

		[SerializeField]
		[Header("Duplicates Page")]
		public GameObject DuplicatesPagePrefab;

		[SerializeField]
		[Header("Tutorial Page")]
		public GameObject TutorialPagePrefab;

		[SerializeField]
		[Tooltip("the amount of distance to swipe for page turning")]
		private float _minPageTurnSwipeDistance = 100f;

		[SerializeField]
		[Header("InteractionTriggers")]
		private StickerBookEventTrigger[] _triggers;

		/// <summary>
		/// True between drags. HandleOnPageFlipStart raises OnBookPageFlipping only while this is
		/// true, so flips started by a drag are reported from OnMouseRelease instead.
		/// </summary>
		private bool _mouseDragEnded = true;

		/// <summary>
		/// Vector2.zero means no usable start was recorded, because the book was not interactable
		/// or was tweening. OnMouseRelease then yields a zero delta.
		/// </summary>
		private Vector2 _dragStartPosition = Vector2.zero;

		private Vector2 _dragDelta = Vector2.zero;

		/// <summary>
		/// Half of this value is added to the drag length in ShouldTweenBack.
		/// </summary>
		public float BookOffsetX { get; set; }

		/// <summary>
		/// Every interaction trigger object is shown or hidden together with the base interactable
		/// flag.
		/// </summary>
		public void EnablePagingInteraction(Boolean doEnable)
		{
			foreach (var trigger in _triggers)
			{
				trigger.gameObject.SafeSetActive(doEnable);
			}
			interactable = doEnable;
		}

		public void AddPapers(int papersCount)
		{
			var newPages = new List<Paper>(papers);
			// papers.Length stays the old count for the whole loop, because the array is replaced
			// only afterwards. With 3 papers and papersCount 2, the new fronts are named Set_6 and
			// Set_8 and their backs Set_7 and Set_9.
			for (int i = 0; i < papersCount; i++)
			{
				var index = (int)((papers.Length + i) * 2);
				var newPaper = CreatePaper(SetPagePrefab, BackPagePrefab, index, SET_PAGE_NAME_FORMAT);
				newPages.Add(newPaper);
			}

			UpdateBookWithPapers(newPages);
		}

		public void AddStickerSetPaper()
		{
			// Names use twice the current paper count, so a fourth paper gets Set_6 and Set_7.
			AddPaper(SetPagePrefab, (int)(papers.Length * 2), SET_PAGE_NAME_FORMAT);
		}

		public void AddIndexPaper()
		{
			//If the index page already exists
			if (papers.IsNullOrEmpty() == false)
			{
				return;
			}

			// The index paper is created only on an empty book, so it becomes paper 0, where the
			// index-page view getters look for it.
			var page = CreatePaper(IndexPagePrefab, BackPagePrefab, INDEX_PAGE_PAPER_INDEX, INDEX_PAGE_NAME_FORMAT);
			var newPages = new List<Paper>(papers);
			newPages.Add(page);

			UpdateBookWithPapers(newPages);
		}

		public void AddDuplicatesPaper()
		{
			// The paper is appended after the existing ones. The 0 only affects the names, giving
			// Duplicates_0 and Duplicates_1.
			AddPaper(DuplicatesPagePrefab, 0, DUPLICATES_PAGE_NAME_FORMAT);
		}

		public void AddTutorialPaper()
		{
			AddPaper(TutorialPagePrefab, 0, TUTORIAL_PAGE_NAME_FORMAT);
		}

		/// <summary>
		/// startIndex and format only build the GameObject names. The paper is always appended at
		/// the end, with BackPagePrefab as its back.
		/// </summary>
		public void AddPaper(GameObject frontPrefab, int startIndex = INDEX_PAGE_PAPER_INDEX, string format = SET_PAGE_NAME_FORMAT)
		{
			var page = CreatePaper(frontPrefab, BackPagePrefab, startIndex, format);
			var newPages = new List<Paper>(papers);
			newPages.Add(page);

			UpdateBookWithPapers(newPages);
		}

		public void RemovePaper(int paperIndex)
		{
			// Out-of-range indexes are ignored, including the -1 that RemovePaper() passes on an
			// empty book.
			if (paperIndex < 0 || paperIndex >= papers.Length)
			{
				return;
			}

			var newPages = new List<Paper>(papers);
			var page = newPages[paperIndex];
			if (page.Front != null)
			{
				DestroyObject(page.Front);
			}
			if (page.Back != null)
			{
				DestroyObject(page.Back);
			}

			newPages.RemoveAt(paperIndex);
			UpdateBookWithPapers(newPages);
		}

		public StickerBookTutorialView GetTutorialPageView(int paperIndex)
		{
			return GetStickerSetElement<StickerBookTutorialView>(paperIndex);
		}

		public StickerDuplicatesView GetDuplicatesPageView(int paperIndex)
		{
			return GetStickerSetElement<StickerDuplicatesView>(paperIndex);
		}

		public StickerSetDriver GetStickersSetDriver(int paperIndex)
		{
			return GetStickerSetElement<StickerSetDriver>(paperIndex);
		}

		public StickerSetHeaderView GetStickerSetHeader(int paperIndex)
		{
			return GetStickerSetElement<StickerSetHeaderView>(paperIndex);
		}

		public StickerSetNavigationView GetStickerSetNavigation(int paperIndex)
		{
			return GetStickerSetElement<StickerSetNavigationView>(paperIndex);
		}

		public StickerAlbumSetSelectionView GetStickerAlbumSetSelectionView()
		{
			return GetStickerSetElement<StickerAlbumSetSelectionView>(INDEX_PAGE_PAPER_INDEX);
		}

		public StickerAlbumHeaderView GetAlbumHeaderView()
		{
			return GetStickerSetElement<StickerAlbumHeaderView>(INDEX_PAGE_PAPER_INDEX);
		}

		public void RemovePaper()
		{
			RemovePaper(papers.Length - 1);
		}

		public void ClearBook()
		{
			// The shadow objects are hidden and reparented to the book before the pages are
			// destroyed, so they are not destroyed with a page they may be attached to.
			LeftPageShadow.gameObject.SetActive(false);
			LeftPageShadow.transform.SetParent(transform);
			RightPageShadow.gameObject.SetActive(false);
			RightPageShadow.transform.SetParent(transform);

			Shadow.gameObject.SetActive(false);
			Shadow.transform.SetParent(transform);
			ShadowLTR.gameObject.SetActive(false);
			ShadowLTR.transform.SetParent(transform);

			var newPages = new List<Paper>(this.papers);
			for (int i = newPages.Count - 1; i > -1; i--)
			{
				var page = newPages[i];
				if (page.Front != null)
				{
					DestroyObject(page.Front);
				}
				if (page.Back != null)
				{
					DestroyObject(page.Back);
				}
				newPages.RemoveAt(i);
			}

			// Resets the base flip state to its starting values so the emptied book can be filled
			// again through the add methods.
			papers = new Paper[0];
			currentPaper = 0;
			StartFlippingPaper = 0;
			EndFlippingPaper = 1;
			pageDragging = false;
			tweening = false;
			mode = FlipMode.RightToLeft;
			previousPaperIndex = -1;
			_mouseDragEnded = true;
		}

		public void SetLastBookPaper(int lastPaperIndex)
		{
			// The flip range ends one before lastPaperIndex, and the current paper's corner is
			// hidden when it is already that last paper.
			EndFlippingPaper = lastPaperIndex - 1;
			//Check if we are on the latest paper already
			GetPaperCorner(CurrentPaper).SafeSetActive(CurrentPaper != lastPaperIndex);
		}

		public void HandleOnPageFlipEnd(int newPaperIndex, int prevPaperIndex)
		{
			// The corner lookup returns null for out-of-range indexes or for fronts without a node
			// named corner.
			GetPaperCorner(newPaperIndex).SafeSetActive(true);
			GetPaperCorner(prevPaperIndex).SafeSetActive(false);
		}

		public void HandleOnPageFlipStart(int newPaperIndex)
		{
			GetPaperCorner(newPaperIndex).SafeSetActive(false);
			// Raised here only for flips not started by a mouse drag.
			if (_mouseDragEnded)
			{
				OnBookPageFlipping.SafeInvoke();
			}
		}

		public void HandleOnPageFlipCancel(int canceledPaperIndex)
		{
			GetPaperCorner(canceledPaperIndex).SafeSetActive(true);
		}

		public override void OnMouseDragRightPage()
		{
			_mouseDragEnded = false;
			_dragDelta = Vector2.zero;
			// The start position is recorded only when a drag can turn a page. Otherwise zero
			// marks it as unusable.
			_dragStartPosition = (interactable && tweening == false) ? Input.mousePosition : Vector3.zero;
			OnBookPaperStartDrag.SafeInvoke();
			base.OnMouseDragRightPage();
		}

		public override void OnMouseDragLeftPage()
		{
			_mouseDragEnded = false;
			_dragDelta = Vector2.zero;
			_dragStartPosition = (interactable && tweening == false) ? Input.mousePosition : Vector3.zero;
			OnBookPaperStartDrag.SafeInvoke();
			base.OnMouseDragLeftPage();
		}

		public override void OnMouseRelease()
		{
			_mouseDragEnded = true;
			// The delta is set before the base release and the ShouldTweenBack check so both see
			// this release's swipe. It is cleared at the end so later calls start from zero.
			_dragDelta = (interactable && _dragStartPosition != Vector2.zero) ? (Vector2)Input.mousePosition - _dragStartPosition : Vector2.zero;
			base.OnMouseRelease();
			// Fires only when no drag is still running, the swipe is long enough and in the right
			// direction, the current paper is past StartFlippingPaper, and previousPaperIndex is
			// not EndFlippingPaper.
			if (pageDragging == false && ShouldTweenBack(0, 0, mode) == false && currentPaper > StartFlippingPaper && previousPaperIndex != EndFlippingPaper)
			{
				OnBookPageFlipping.SafeInvoke();
			}
			_dragDelta = Vector2.zero;
		}

		protected override void SetShadowTransforms(float shadowWidth, float pageWidth, float pageHeight)
		{
			//Ensure the shadow width value for Sticker book
			base.SetShadowTransforms(SHADOW_WIDTH, pageWidth, pageHeight);
		}

		/// <summary>
		/// The base's distance arguments are ignored, and the decision rests on _dragDelta alone.
		/// Example: BookOffsetX 40 and a 70-unit swipe give 70 + 20 = 90, which is not above the
		/// default 100, so the page tweens back.
		/// </summary>
		protected override bool ShouldTweenBack(float distanceToLeft, float distanceToRight, FlipMode flipMode)
		{
			//We check for 50% as the page's trimmed hence half the page edge won't be visible
			if (_dragDelta.magnitude + (BookOffsetX * .5f) <= _minPageTurnSwipeDistance)
			{
				return true;
			}
			else
			{
				// A long enough swipe still tweens back when it points the wrong way.
				// Right-to-left flips need a leftward (negative x) drag, and left-to-right flips
				// need a rightward one.
				return (flipMode == FlipMode.RightToLeft && _dragDelta.x > 0F) || (flipMode == FlipMode.LeftToRight && _dragDelta.x < 0F);
			}
		}

		/// <summary>
		/// Searches only the paper's front page and its children, and returns null when the index
		/// is out of range.
		/// </summary>
		T GetStickerSetElement<T>(int paperIndex) where T : MonoBehaviour
		{
			var page = GetPaperFrontPage(paperIndex);
			return page == null ? null : page.GetComponentInChildren<T>();
		}

		GameObject GetPaperCorner(int paperIndex)
		{
			var frontPage = GetPaperFrontPage(paperIndex);

			if (frontPage == null)
			{
				return null;
			}

			var cornerTransform = frontPage.FindNamedNode(CORNER_NAME);
			return cornerTransform == null ? null : cornerTransform.gameObject;
		}

		GameObject GetPaperFrontPage(int paperIndex)
		{
			if (paperIndex < 0 || paperIndex >= papers.Length)
			{
				return null;
			}
			var paper = papers[paperIndex];
			return paper.Front;
		}

		GameObject CreatePage(GameObject prefab)
		{
			var page = Instantiate(prefab);
			// Every page instance gets a CanvasGroup. It is parented with worldPositionStays false
			// so it keeps the prefab's local layout under the book.
			page.AddComponent<CanvasGroup>();
			page.transform.SetParent(transform, false);

			page.SafeSetActive(true);
			return page;
		}

		Paper CreatePaper(GameObject frontPrefab, GameObject backPrefab, int startIndex, string format)
		{
			var frontPage = CreatePage(frontPrefab);

			frontPage.name = string.Format(format, startIndex);

			var backPage = CreatePage(backPrefab);
			// The back is named with startIndex + 1, so the front and back of one paper get
			// consecutive numbers.
			backPage.name = string.Format(format, startIndex + 1);

			return new Paper
			{
				Front = frontPage,
				Back = backPage
			};
		}

		void UpdateBookWithPapers(List<Paper> papersList)
		{
			papers = papersList.ToArray();

			// The last flippable paper is the last index but never below 1: 3 papers give 2, and 0
			// or 1 papers give 1.
			EndFlippingPaper = Math.Max(1, papers.Length - 1);
			UpdatePages(1);
		}
	}
}
