/*
 * Builds one page of a sticker set in a grid by taking sticker views from a shared pool. It picks
 * a spacing layout from the set size and gives each view its model, position and assets.
 * Initialize must run before BuildSet so the pool and click callback are known. Each rebuild first
 * returns the previous views to the pool and removes their click handler.
 */
using System.Collections.Generic;
using System.Linq;
using BoardKings.GUI.StickerBook.Model;
using BoardKings.StickerSystem;
using BoardKings.Utils;
using MideRel.Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.StickerBook
{
	public class StickerSetDriver : MonoBehaviour
	{
		/// <summary>
		/// Sets of 10 to 12 stickers use the 12 layout. Every other size, including sets above 12,
		/// uses the 9 layout.
		/// </summary>
		private const int MAX_STICKERS_PER_SET = 12;
		private const int SMALL_SET_COUNT = 9;
		private const string DEFAULT_STICKER_TEXT = "Timmy finds the gift he wished for";

		[SerializeField]
		private GridLayoutGroup _gridLayout;

		[Header("Layout configurations")]
		[SerializeField]
		private StickerLayoutConfig _layout9Config;

		[SerializeField]
		private StickerLayoutConfig _layout12Config;

		private List<StickerView> _stickers = new List<StickerView>();
		private System.Action<string, Vector3> _stickerSelectionCallback;
		private FastPool _stickersPool;

		public void Initialize(System.Action<string, Vector3> stickerSelectionCallback, FastPool stickersPool)
		{
			// Only the first call takes effect; later calls keep the first pool and callback.
			if(_stickerSelectionCallback != null)
			{
				return;
			}
			_stickersPool = stickersPool;
			_stickerSelectionCallback = stickerSelectionCallback;
		}

		public void BuildSet(StickerSetViewModel setViewModel, StickerAlbumViewModel albumModel, IStickerBookAssetProvider StickerBookAssetProvider)
		{
			// Earlier views are returned to the pool before a new set is built, so the grid never
			// mixes two sets.
			if(!_stickers.IsNullOrEmpty())
			{
				ClearSet();
			}
			var stickersCount = setViewModel.Stickers.Count;
			var layoutConfig = stickersCount > SMALL_SET_COUNT && stickersCount <= MAX_STICKERS_PER_SET ? _layout12Config : _layout9Config;
			ApplyLayoutConfig(layoutConfig);
			var stickerPreLoadingPromises = new List<StickerStarsDriver>();
			for(var i = 0; i < setViewModel.Stickers.Count; i++)
			{
				var stickerViewModel = setViewModel.Stickers[i];
				// Pooled views keep their last state, so each one is switched on, rescaled to one
				// and fully initialized again.
				var sticker = _stickersPool.FastInstantiate<StickerView>(_gridLayout.transform);
				sticker.gameObject.SafeSetActive(true);
				sticker.transform.localScale = Vector3.one;
				if(_stickerSelectionCallback != null)
				{
					sticker.OnStickerClick += _stickerSelectionCallback;
				}
				_stickers.Add(sticker);
				var preLoadingPromise = sticker.StarsDriver;
				stickerPreLoadingPromises.Add(preLoadingPromise);
				// The position passed is 1-based, so the first sticker gets 1.
				sticker.Initialize(stickerViewModel, i + 1, StickerBookAssetProvider.GetAlbumStickerAssets(albumModel.Definition.AlbumId), StickerBookAssetProvider.GetLuckyStickerMiniGameAssets(albumModel.Definition.AlbumId));
				if(!stickerViewModel.IsLuckySticker)
				{
					// Regular stickers show the set logo; lucky stickers show the lucky mini-game
					// logo instead.
					sticker.SetSetLogo(StickerBookAssetProvider.GetAlbumSetSpecific(setViewModel.Definition.SetId));
				}
				else
				{
					sticker.SetLuckyFlatLogo(StickerBookAssetProvider.GetLuckyStickerMiniGameAssets(albumModel.Definition.AlbumId));
					if(stickerViewModel.HasLuckyStickerMiniGame)
					{
						sticker.SetLuckyImage(StickerBookAssetProvider.GetLuckyStickerMiniGameAssets(albumModel.Definition.AlbumId));
						// A lucky sticker with a mini-game gets the lucky image and skips the
						// owned and unowned handling below.
						continue;
					}
				}
				// Owned stickers load their flat image. Unowned ones are marked loaded right away,
				// since they have no image to wait for.
				if(stickerViewModel.HasSticker)
				{
					sticker.SetImage(StickerBookAssetProvider.GetStickerFlat(stickerViewModel.Definition.StickerId));
				}
				else
				{
					sticker.SetLoadedComplete();
				}
			}
		}

		public void UpdateSticker(StickerViewModel model)
		{
			// Clears the sticker's new flag on the model and hides its badge. It does nothing if
			// the sticker is not in the current set.
			var sticker = _stickers.FirstOrDefault(x => x.StickerId == model.Definition.StickerId);
			if(sticker != null)
			{
				model.IsNew = false;
				sticker.SetBadgeSafeActive(false);
			}
		}

		private void ClearSet()
		{
			// Each view loses the click handler before going back to the pool, so a reused view
			// does not call the callback twice.
			for(var index = _stickers.Count - 1; index > -1; index--)
			{
				StickerView sticker = _stickers[index];
				if(_stickerSelectionCallback != null)
				{
					sticker.OnStickerClick -= _stickerSelectionCallback;
				}
				// Views are detached from the grid before being released to the pool.
				sticker.transform.SetParent(null);
				_stickersPool.FastDestroy(sticker);
			}
			_stickers.Clear();
		}

		private void ApplyLayoutConfig(StickerLayoutConfig layoutConfig)
		{
			_gridLayout.padding.top = layoutConfig.MarginTop;
			_gridLayout.spacing = layoutConfig.Spacing;
		}

		/// <summary>
		/// Serialized layout values copied onto the grid by ApplyLayoutConfig: top padding and cell
		/// spacing.
		/// </summary>
		[System.Serializable]
		public class StickerLayoutConfig
		{
			public int MarginTop;
			public Vector2 Spacing;
		}
	}
}
