/*
 * Sets up the sticker book tutorial view each time it is enabled and stops it when disabled. With
 * no album being viewed, the tutorial starts on the view's defaults. Otherwise it starts at once,
 * while the album's tutorial and book assets load and are pushed to the view as their promises
 * resolve.
 */
using BoardKings.StickerSystem;
using BoardKings.StickerSystem.Services;
using BoardKings.Utils.StrangeIOC;
using MideRel.Extensions;
using UnityEngine;

namespace BoardKings.GUI.StickerBook.Tutorial
{
	public class StickerBookTutorialMediator : BaseMediator<StickerBookTutorialView>
	{
		[Inject]
		public IStickerBookService StickerBookService { get; private set; }

		[Inject]
		public IStickerBookAssetProvider StickerBookAssetProvider { get; private set; }

		/// <summary>
		/// The trigger list used when the service has none.
		/// </summary>
		private static readonly StickerTriggerData[] FallbackTriggers =
		{
			new StickerTriggerData() { TriggerId = "Store", TriggerDescription = "In the Store" },
			new StickerTriggerData() { TriggerId = "Roll", TriggerDescription = "On random rolls" },
			new StickerTriggerData() { TriggerId = "LevelUp", TriggerDescription = "Once every few Level-Ups" }
		};

		public override void OnEnabled()
		{
			base.OnEnabled();

			InitializeTutorialPage();
		}

		public override void OnDisabled()
		{
			MediatedView.StopTutorial();
			base.OnDisabled();
		}

		private void InitializeTutorialPage()
		{
			bool tutorialStartsOnDuplicates = StickerBookService.TutorialStartsOnDuplicates;

			// The view is initialized before any assets are applied or the tutorial is started.
			MediatedView.Initialize();

			if (StickerBookService.CurrentlyViewedAlbum.IsNullOrEmpty())
			{
                MediatedView.StartTutorial(tutorialStartsOnDuplicates);
			}
			else
			{
				StickerBookAssetProvider.GetAlbumTutorialAssets(StickerBookService.CurrentlyViewedAlbum)
					.Then(tutorialAssets =>
						{
							// The service's triggers are used when present; an empty list falls
							// back to the built-in three.
							var triggers = StickerBookService.Triggers.IsNullOrEmpty() ? FallbackTriggers : StickerBookService.Triggers;
							MediatedView.SetTutorialAssets(tutorialAssets, triggers);
						})
					.Catch(e => {
						// On a failed load, the fallback tutorial assets are used if any exist;
						// otherwise nothing is applied.
						var fallback = StickerExtensions.GetFallbackTutorialAssets();
						if (fallback != null) {
							var triggers = StickerBookService.Triggers.IsNullOrEmpty() ? FallbackTriggers : StickerBookService.Triggers;
							MediatedView.SetTutorialAssets(fallback, triggers);
						}
					});
				StickerBookAssetProvider.GetAlbumBookAssets(StickerBookService.CurrentlyViewedAlbum)
					.Then(bookAssets => MediatedView.SetBookAssets(bookAssets));

				// Started without waiting for either promise, so assets may arrive after the
				// tutorial is already running.
				MediatedView.StartTutorial(tutorialStartsOnDuplicates);
			}
		}
	}
}
