/*
 * Downloads promotional images and turns them into sprites. At construction it picks the first of
 * DXT5, ETC2_RGBA8 and ATC_RGBA8 that the device supports, otherwise keeping ARGB32. LoadImage
 * downloads through WebUtils and passes the WWW response to UnpackResponseToSpritePromise. That
 * method rejects on a WWW error, or otherwise records the downloaded bytes and builds a texture
 * and a centred sprite. Failures are logged and reported through rejection of the returned
 * promise.
 */
using UnityEngine;
using MideRel.Logs;
using RSG;
using System;
using BoardKings.Utils.Web;
using BoardKings.DownloadingStats;

namespace BoardKings.Services
{
    public class PromotionImageFetchingService : IPromotionImageFetchingService
    {
        private TextureFormat _supportedFormat = TextureFormat.ARGB32;

        private TextureFormat[] _attemptingFormats = 
        {
            TextureFormat.DXT5,
            TextureFormat.ETC2_RGBA8,
            TextureFormat.ATC_RGBA8,
		};

        [PostConstruct]
        public void PostConstruct()
        {
            // The array order is the preference order: the loop stops at the first supported
            // format.
            for (int i = 0; i < _attemptingFormats.Length; i++)
            {
                bool supported = SystemInfo.SupportsTextureFormat(_attemptingFormats[i]);
                if (supported)
                {
                    _supportedFormat = _attemptingFormats[i];
                    return;
                }
            }
        }

        /// <summary>
        /// Downloads an image and converts it to a sprite.
        /// </summary>
        /// <returns>Promise resolved with the downloaded sprite.</returns>
        /// <param name="url">URL to download the image from.</param>
        public IPromise<Sprite> LoadImage(string url, float timeout = 50f)
        {
            // A separate promise lets a transport failure caught below and a WWW error reported in
            // the response reject the caller the same way.
            Promise<Sprite> imageReadyPromise = new Promise<Sprite>();

            BoardKings.Utils.WebUtils.LoadAssetObsolete(url, timeout, true).Then((www) =>
            {
                UnpackResponseToSpritePromise(www, imageReadyPromise);
            }).Catch((ex) =>
            {
                string failMessage = string.Format("Failed to load image from web. exception: {0}", ex);
                JellyLogger.Log(failMessage, LogLevelType.Error);
                imageReadyPromise.Reject(new Exception(failMessage));
            });

            return imageReadyPromise;
        }

		private void UnpackResponseToSpritePromise (WWW www, Promise<Sprite> imageReadyPromise)
		{
			if (!string.IsNullOrEmpty (www.error)) {
				string failMessage = string.Format ("Failed to load image from web. WWW error: {0}", www.error);
				JellyLogger.Log (failMessage, LogLevelType.Error);
				imageReadyPromise.Reject (new Exception (failMessage));
			} else {
				DownloadingStatsService.RegisterDownloading(BoardKings.DownloadingStats.ContentType.PromotionPopup, (ulong) www.bytesDownloaded);

				// Created at 0×0 because LoadImageIntoTexture resizes the texture to the
				// downloaded image; the sprite then covers the whole texture with a centre pivot.
				var tex = new Texture2D (0, 0, _supportedFormat, false);

				www.LoadImageIntoTexture (tex);
				imageReadyPromise.Resolve (Sprite.Create (tex, new Rect (0, 0, tex.width, tex.height), new Vector2 (0.5f, 0.5f)));
			}
		}
    }
}
