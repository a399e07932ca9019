// Stand-in for the "Book - Page Curl Pro" asset (global BookPro, AutoFlip, Paper, FlipMode): a book of papers that turn by drag or by script; the book's state changes as a real turn would, nothing is drawn.
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public enum FlipMode { RightToLeft, LeftToRight }

// One sheet: its front shows on the right while it is the current paper, its back on the left once turned.
[Serializable]
public class Paper
{
	public GameObject Front;
	public GameObject Back;
}

// Events the scene links to the book's turns: a paper index (start, cancel), and the new and previous indexes (end).
[Serializable]
public class PaperEvent : UnityEvent<int> { }

[Serializable]
public class PaperFlipEvent : UnityEvent<int, int> { }

public class BookPro : MonoBehaviour
{
	public Paper[] papers = new Paper[0];
	public int currentPaper;
	public bool interactable = true;
	public int StartFlippingPaper;
	public int EndFlippingPaper = 1;
	public Image LeftPageShadow;
	public Image RightPageShadow;
	public Image Shadow;
	public Image ShadowLTR;
	public PaperEvent OnFlipStart = new PaperEvent();
	public PaperFlipEvent OnFlipEnd = new PaperFlipEvent();
	public PaperEvent OnFlipCancel = new PaperEvent();

	protected bool pageDragging;
	protected bool tweening;
	protected FlipMode mode;
	protected int previousPaperIndex = -1;

	public int CurrentPaper { get { return currentPaper; } }

	// Keeps the current paper within the book, and draws the pages of the papers within pagesAround of it over the others, the open spread last.
	public void UpdatePages(int pagesAround)
	{
		currentPaper = Mathf.Clamp(currentPaper, 0, Mathf.Max(0, papers.Length - 1));
		for (int i = 0; i < papers.Length; i++)
			if (Mathf.Abs(i - currentPaper) <= pagesAround)
				DrawOnTop(i < currentPaper ? papers[i].Back : papers[i].Front);
		if (currentPaper > 0)
			DrawOnTop(papers[currentPaper - 1].Back);
		if (papers.Length > 0)
			DrawOnTop(papers[currentPaper].Front);
	}

	private static void DrawOnTop(GameObject page)
	{
		if (page != null)
			page.transform.SetAsLastSibling();
	}

	public virtual void OnMouseDragRightPage()
	{
		if (interactable && !tweening && currentPaper <= EndFlippingPaper && CanTurn(FlipMode.RightToLeft))
			StartDrag(FlipMode.RightToLeft);
	}

	public virtual void OnMouseDragLeftPage()
	{
		if (interactable && !tweening && currentPaper > StartFlippingPaper && CanTurn(FlipMode.LeftToRight))
			StartDrag(FlipMode.LeftToRight);
	}

	private void StartDrag(FlipMode flipMode)
	{
		pageDragging = true;
		mode = flipMode;
		Rect page = PageRect();
		SetShadowTransforms(page.width, page.width, page.height);
		OnFlipStart.Invoke(Target(flipMode));
	}

	// Ends a drag: the page goes back (cancel) or turns, by ShouldTweenBack on the pointer's distances to the book's edges.
	public virtual void OnMouseRelease()
	{
		if (!pageDragging)
			return;
		pageDragging = false;
		Rect book = PageRect();
		float x = transform.InverseTransformPoint(Input.mousePosition).x;
		float left = x - (book.x - book.width), right = book.x + book.width - x;
		if (ShouldTweenBack(left, right, mode))
			OnFlipCancel.Invoke(Target(mode));
		else
			Turn(mode);
	}

	protected virtual bool ShouldTweenBack(float distanceToLeft, float distanceToRight, FlipMode flipMode)
	{
		return flipMode == FlipMode.RightToLeft ? distanceToRight < distanceToLeft : distanceToLeft < distanceToRight;
	}

	// Sizes the drag shadows to the page.
	protected virtual void SetShadowTransforms(float shadowWidth, float pageWidth, float pageHeight)
	{
		foreach (Image shadow in new[] { Shadow, ShadowLTR })
			if (shadow != null)
				shadow.rectTransform.sizeDelta = new Vector2(shadowWidth, pageHeight);
		foreach (Image shadow in new[] { LeftPageShadow, RightPageShadow })
			if (shadow != null)
				shadow.rectTransform.sizeDelta = new Vector2(pageWidth, pageHeight);
	}

	// The right page's rect in the book's space (a page is half the book).
	private Rect PageRect()
	{
		RectTransform rt = transform as RectTransform;
		if (rt == null)
			return new Rect(0f, 0f, 0f, 0f);
		Rect r = rt.rect;
		return new Rect(r.center.x, r.y, r.width / 2f, r.height);
	}

	internal int Target(FlipMode flipMode)
	{
		return currentPaper + (flipMode == FlipMode.RightToLeft ? 1 : -1);
	}

	// False at either end of the book.
	internal bool CanTurn(FlipMode flipMode)
	{
		int target = Target(flipMode);
		return target >= 0 && target < papers.Length;
	}

	// Turns one paper.
	internal void Turn(FlipMode flipMode)
	{
		previousPaperIndex = currentPaper;
		currentPaper = Target(flipMode);
		UpdatePages(1);
		OnFlipEnd.Invoke(currentPaper, previousPaperIndex);
	}
}

// Turns a book's pages by script, a paper a frame.
public class AutoFlip : MonoBehaviour
{
	public BookPro ControledBook;
	public bool AutoStartFlip = true;

	// Turns the pages forward to the end of the book.
	public void StartFlipping()
	{
		FlipRightPage(ControledBook.papers.Length);
	}

	public void FlipRightPage(int count)
	{
		FlipRightPage(count, null);
	}

	public void FlipLeftPage(int count)
	{
		FlipLeftPage(count, null);
	}

	// Turns the pages, then calls onComplete.
	public void FlipRightPage(int count, Action onComplete)
	{
		StartCoroutine(Flip(FlipMode.RightToLeft, count, onComplete));
	}

	public void FlipLeftPage(int count, Action onComplete)
	{
		StartCoroutine(Flip(FlipMode.LeftToRight, count, onComplete));
	}

	// A turn starts, and ends a frame later.
	private IEnumerator Flip(FlipMode flipMode, int count, Action onComplete)
	{
		for (int i = 0; i < count && ControledBook.CanTurn(flipMode); i++)
		{
			ControledBook.OnFlipStart.Invoke(ControledBook.Target(flipMode));
			yield return null;
			ControledBook.Turn(flipMode);
		}
		if (onComplete != null)
			onComplete();
	}
}
