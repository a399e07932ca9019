/*
 * Fills an album's end-of-distribution popup: the album id from the view context selects assets
 * whose dynamic content goes to the view. A missing id or a failed asset load logs an error and
 * closes the popup, and every close clears the service's last active album id.
 */
using BoardKings.StickerSystem;
using BoardKings.StickerSystem.Services;
using BoardKings.Utils.RSGPromiseExtensions;
using MideRel.Extensions;
using MideRel.Logs;
using RSG;
using UnityEngine;

namespace BoardKings.GUI
{
public class PopupStickerAlbumExpiredMediator : DynamicExpirationPopupMediator<PopupStickerAlbumExpiredView>
{
	private const string ALBUM_NOT_DEFINED_ERROR = "tried to end of distribution popup with invalid albums id";
	private const string ALBUM_ASSETS_ERROR_FORMAT = "error getting end of distribution popup assets for album {0}";

	[Inject] public IStickerBookService StickerBookService { get; private set;}
	[Inject] public IStickerBookAssetProvider StickerBookAssetProvider { get; private set;}

	public override void OnRegister ()
	{
		base.OnRegister ();
		// A context that is not a string becomes null through the as cast and takes the error
		// path.
		string albumId = MediatedView.Context as string;
		if (albumId.IsNullOrEmpty())
		{
			JellyLogger.Log(ALBUM_NOT_DEFINED_ERROR, LogLevelType.Error);
			OnClose();
			// Returning here keeps the asset request from running without an album id.
			return;
		}
		StickerBookAssetProvider.GetAlbumEndDistributionAssets(albumId)
			.Then(asset =>
			{
				MediatedView.SetUpDynamicContent(asset.DynamicContent);
			})
		.Catch(ex =>
			{
				JellyLogger.Log(string.Format(ALBUM_ASSETS_ERROR_FORMAT, albumId), LogLevelType.Error);
				OnClose();
			});
	}

	public override void OnClose ()
    {
		StickerBookService.LastActiveAlbumId = string.Empty;
        base.OnClose ();
    }
}
}
