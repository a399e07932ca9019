/*
 * Fills the banner above a sticker set with its reward, progress, theme images and completion
 * state. Progress and reward are set at once from the view model. Theme colors and images come
 * from two bundles that load asynchronously and are applied only after both have loaded.
 */
using BoardKings.StickerSystem;
using BoardKings.Effects;
using BoardKings.GUI.StickerBook.Model;
using BoardKings.Utils;
using MideRel.Extensions;
using strange.extensions.mediation.impl;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.StickerBook
{
	public class StickerSetHeaderView : View, IBannerParticles
	{
		private const string PROGRESS_FORMAT = "{0}/{1}";

		[Header("Banner")]
		[SerializeField]
		private Image _setLogo;

		[SerializeField]
		private RawImage _setBannerPattern;

		[SerializeField]
		private Image _setBannerColor;

		[SerializeField]
		private GameObject _bannerParticles;
		
		[Header("Complete State")]
		[SerializeField]
		private GameObject _completeSet;

		[SerializeField]
		private Outline[] _completeSetOutlines;

		[Header("Reward State")]
		[SerializeField]
		private StickerSetRewardPanel _rewardPanel;

		[SerializeField]
		private Slider _progressBar;

		[SerializeField]
		private Image _progressColorImage;

		[SerializeField]
		private Text _progressCounter;

		public void Initialize(StickerSetViewModel setViewModel, StickerAlbumViewModel albumModel, IStickerBookAssetProvider assetProvider)
		{
			// The completion state is applied last, so it decides which of the reward, progress
			// and complete parts stay visible.
			SetReward(setViewModel.Definition.SetPrizeResources);
			SetSetProgression(setViewModel.UniqueOwnedStickers, setViewModel.Stickers.Count);
			SetTheme(setViewModel, albumModel, assetProvider);
			SetCompletionState(setViewModel.IsComplete);
		}

		public void ToggleBannerParticles(bool onOff)
		{
			_bannerParticles.SafeSetActive(onOff);
		}

		private void SetCompletionState(bool isCompleted)
		{
			// A finished set hides the reward panel and progress bar and shows the complete-state
			// object; an unfinished set does the opposite.
			_rewardPanel.gameObject.SafeSetActive(!isCompleted);
			_progressBar.gameObject.SafeSetActive(!isCompleted);
			_completeSet.SafeSetActive(isCompleted);
		}

		private void SetTheme(StickerSetViewModel setViewModel, StickerAlbumViewModel albumModel, IStickerBookAssetProvider assetProvider)
		{
			StickerSetBundle setAssets = null;
			StickerAlbumBookAssets bookAssets = null;
			// The set bundle and the book bundle load in parallel. Their results are saved in
			// locals so both can be used together.
			var setPromise = assetProvider.GetAlbumSetSpecific(setViewModel.Definition.SetId).Then(setBundle =>
				{
					setAssets = setBundle;
					return RSG.Promise.Resolved();
				});
			var bookPromise = assetProvider.GetAlbumBookAssets(albumModel.Definition.AlbumId).Then(bookBundle =>
				{
					bookAssets = bookBundle;
					return RSG.Promise.Resolved();
				});
			// Colors and images are set only when both loads succeed; if either fails, the banner
			// keeps its previous theme.
			RSG.Promise.All(setPromise, bookPromise).Then(() =>
				{
					SetBannerColors(setAssets.BannerColor, bookAssets.ProgressColor);
					SetBannerImages(setAssets.SetTitleImage, bookAssets.BannerPattern);
				});
		}

		private void SetReward(BoardKings.Economy.BKResource reward)
		{
			_rewardPanel.SetReward(reward, true);
		}

		private void SetSetProgression(int count, int total)
		{
			// The colored progress image is hidden while no sticker is owned.
			_progressColorImage.enabled = count > 0;
			_progressCounter.text = string.Format(PROGRESS_FORMAT, count, total);
			// The bar value is the owned fraction. For example, 3 of 9 owned shows "3/9" and a
			// value of about 0.33.
			_progressBar.value = (float)count / (float)total;
		}

		private void SetBannerColors(Color color, Color progressionColor)
		{
			_setBannerColor.color = color;
			foreach(var outline in _completeSetOutlines)
			{
				// The set color also tints every complete-state outline, so the complete banner
				// matches the set.
				outline.effectColor = color;
			}
			_progressColorImage.color = progressionColor;
		}

		private void SetBannerImages(Sprite logo, Texture pattern)
		{
			_setLogo.sprite = logo;
			// Without a logo sprite the image turns fully transparent instead of showing an empty
			// white box.
			_setLogo.color = logo != null ? Color.white : Color.clear;
			_setBannerPattern.texture = pattern;
		}
	}
}
