/*
 * Drives the sticker book tutorial acts. It passes book visuals and trigger data to every act and
 * turns horizontal swipes into page flips of the current act.
 */
using BoardKings.GUI.Gestures;
using BoardKings.GUI.Tutorials.Common;
using BoardKings.StickerSystem;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace BoardKings.GUI.StickerBook.Tutorial
{
	public class StickerBookTutorialController : BaseTutorialController<StickerTutorialAnimationAct>
	{
		public void SetVisuals(StickerAlbumBookAssets bookAssets)
		{
			// A null asset set leaves every act's look untouched.
			if (bookAssets == null)
			{
				return;
			}

			foreach (var act in _acts)
			{
				// Only acts that carry the dynamic-content component are restyled.
				StickerBookTutorialDynamicContentController spawner = act.GetComponent<StickerBookTutorialDynamicContentController>();

				if (spawner != null)
				{
					spawner.Initialize(bookAssets);
				}
			}
		}

		public void SetTutorialTriggers(StickerAlbumTutorialAssets tutorialAssets, StickerTriggerData[] triggers)
		{
			foreach (StickerTutorialAnimationAct act in _acts)
			{
				act.SetTutorialAssets(tutorialAssets, triggers);
			}
		}

		public void OnSwipeEnd(SwipeDirection direction)
		{
			// Swipes made while a page tween is running are ignored.
			if (CurrentAct.IsTweening)
			{
				return;
			}

			if (direction != SwipeDirection.Right && direction != SwipeDirection.Left)
			{
				return;
			}

			// A left swipe moves forward and a right swipe moves back.
			FilpCurrentActPage(direction == SwipeDirection.Left);
		}

		private void FilpCurrentActPage(bool isForwardDirection)
		{
			int newPage = CurrentAct.CurrentPage + ((isForwardDirection) ? 1 : -1);
			// For example, a right swipe on page 0 gives -1, which is ignored.
			if (newPage < 0 || newPage == CurrentAct.CurrentPage)
			{
				return;
			}

			PlayCurrentAct(newPage);
		}
	}
}
