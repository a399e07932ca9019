/*
 * Recolors the tutorial header views inside one act using the album's book assets.
 */
using BoardKings.AssetBundles;
using BoardKings.GUI;
using BoardKings.GUI.MissionQuest.Tutorial;
using BoardKings.StickerSystem;
using DG.Tweening;
using MideRel.Extensions;
using RSG;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.StickerBook.Tutorial
{
    public class StickerBookTutorialDynamicContentController : MonoBehaviour
	{
		#region [ Privates


		#region [ Serialized Fields

		[SerializeField]
		private TutorialHeaderView[] _tutorialHeaders = null;

		#endregion


		#endregion


		public void Initialize(StickerAlbumBookAssets assets)
		{
			if (_tutorialHeaders.IsNullOrEmpty())
			{
				// With no serialized headers, they are searched for once among the children,
				// inactive ones included, and kept for later calls.
				_tutorialHeaders = GetComponentsInChildren<TutorialHeaderView>(true);
			}

			if (assets == null || _tutorialHeaders.IsNullOrEmpty())
			{
				return;
			}

			foreach (var header in _tutorialHeaders)
			{
				// A zero alpha counts as unset, so the prefab's own color is kept.
				if (header.BackgroundImage != null && assets.TutorialHeadersBackgroundColor.a > 0)
				{
					header.BackgroundImage.color = assets.TutorialHeadersBackgroundColor;
				}

				// The pattern is swapped only when both the target image and a pattern texture
				// exist.
				if (header.Pattern != null && assets.BannerPattern != null)
				{
					header.Pattern.texture = assets.BannerPattern;
				}

				// The same zero-alpha rule applies to every question image.
				if (!header.QuestionImages.IsNullOrEmpty() && assets.TutorialHeadersQuestionColor.a > 0)
				{
					foreach (var questionImage in header.QuestionImages)
					{
						questionImage.color = assets.TutorialHeadersQuestionColor;
					}
				}
			}

		}
	}
}
