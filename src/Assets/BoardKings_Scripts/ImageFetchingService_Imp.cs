/*
 * Downloads an image through WebUtils.LoadAsset and returns it as a centred Sprite through an RSG
 * promise. PostConstruct picks the texture format once. LoadImage creates the promise and, on
 * success, passes the WWW response to UnpackResponseToSpritePromise, which resolves or rejects it.
 * Load exceptions and WWW errors are both logged and turned into rejections with the same message.
 */
using System;
using RSG;
using UnityEngine;
using MideRel.Logs;
using BoardKings.Utils;

namespace BoardKings.Services
{
    public class ImageFetchingService : IImageFetchingService
    {
        private TextureFormat _supportedFormat = TextureFormat.ARGB32;
        /// <summary>
        /// Checked in this order, and the first format the device supports replaces ARGB32; if none
        /// is supported, ARGB32 stays.
        /// </summary>
        private readonly TextureFormat[] _attemptingFormats = {TextureFormat.DXT5, TextureFormat.ETC2_RGBA8, TextureFormat.ATC_RGBA8};

        [PostConstruct]
        public void PostConstruct()
        {
            for(int i = 0; i<_attemptingFormats.Length; i++)
            {
                if(SystemInfo.SupportsTextureFormat(_attemptingFormats[i]))
                {
                    _supportedFormat = _attemptingFormats[i];
                    break;
                }
            }
        }

        public IPromise<Sprite> LoadImage(string url, float timeout = 50f)
        {
            var imageReadyPromise = new Promise<Sprite>();

        	WebUtils.LoadAsset(url, timeout, true).Then((www) =>
        	{
                UnpackResponseToSpritePromise(www, imageReadyPromise);
            }).Catch((e) =>
            {
                string err = string.Format("Failed to load image from web. exception: {0}", e);
                JellyLogger.Log(err, LogLevelType.Error);
                imageReadyPromise.Reject(new System.Exception(err));
            });

        	return imageReadyPromise;
        }

        void UnpackResponseToSpritePromise(WWW www, Promise<Sprite> imageReadyPromise)
        {
            // A non-empty error means there is no usable image data, so the promise is rejected
            // before any texture is created.
            if(!string.IsNullOrEmpty(www.error))
            {
                string err = string.Format("Failed to load image from web. WWW error: {0}", www.error);
                JellyLogger.Log(err, LogLevelType.Error);
                imageReadyPromise.Reject(new System.Exception(err));
                return;
            }

            // The texture starts at 0x0; LoadImageIntoTexture replaces its contents and size with
            // those of the downloaded image.
            var tex2D = new Texture2D(0, 0, _supportedFormat, false);
            www.LoadImageIntoTexture(tex2D);

            var sprite = Sprite.Create(tex2D, new Rect(0.0f, 0.0f, tex2D.width, tex2D.height), new Vector2(0.5f, 0.5f));
            imageReadyPromise.Resolve(sprite);
        }
    }
}
