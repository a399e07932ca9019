/*
 * Keeps the pack model on a board tile dressed in the skin that the sticker book service says is
 * active. It applies the current style when registered and again on every style-change signal. It
 * loads the active album's pack assets asynchronously, and any missing id, unmatched skin or load
 * failure hands the view null so it shows the fallback material.
 */
using MideRel.Extensions;
using BoardKings.StickerSystem;
using BoardKings.StickerSystem.Services;
using BoardKings.Utils.StrangeIOC;
using MideRel.Extensions;

namespace BoardKings.GUI.StickerBook
{
	public class StickerPackOnTileMediator : BaseMediator<StickerPackOnTileView>
	{
		[Inject]
		public IStickerBookService StickerBookService { get; private set; }
		
		[Inject]
		public IStickerBookAssetProvider StickerBookAssetProvider { get; private set; }

		public override void OnRegister()
		{
			base.OnRegister();
			StickerBookService.PackOnStyleUpdatedSignal.AddListener(HandlePackStyleChange);
			// Applies the style that is active now, since the signal only reports later changes.
			HandlePackStyleChange(StickerBookService.CurrentActivePackOnTileStyle);
		}

		public override void OnRemove()
		{
			StickerBookService.PackOnStyleUpdatedSignal.RemoveListener(HandlePackStyleChange);
			base.OnRemove();
		}

		private void HandlePackStyleChange(string styleId)
		{
			// With no active album or no style, the view gets null and shows the fallback
			// material.
			if(StickerBookService.ActiveAlbumId.IsNullOrEmpty() || styleId.IsNullOrEmpty())
			{
				MediatedView.SetSkin(null);
				return;
			}

			StickerBookAssetProvider.GetAlbumPackAssets(StickerBookService.ActiveAlbumId).Then((albumPackAsset) =>
			{
				// GetSkinById can also return null, which again makes the view use the fallback.
				var skin = albumPackAsset.PackSkins.GetSkinById(styleId);
				MediatedView.SetSkin(skin);
			}).Catch(exception =>
			{
				MediatedView.SetSkin(null);
			});
		}
	}
}
