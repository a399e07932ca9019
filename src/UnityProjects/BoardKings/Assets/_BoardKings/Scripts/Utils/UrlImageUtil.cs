/*
 * Both public methods share Load, which downloads the url through WebUtils.LoadAsset and turns the
 * texture into a sprite covering the whole texture with a centred pivot. The RSG variant always
 * uses DEFAULT_TIMEOUT of 30, and the strange variant uses the caller's timeout. A missing texture
 * and a failed download both reach the failure callback.
 */
using System;
using UnityEngine;
using StrangePromise = strange.extensions.promise.impl.Promise<UnityEngine.Sprite>;
using StrangeIPromise = strange.extensions.promise.api.IPromise<UnityEngine.Sprite>;

namespace BoardKings.Utils
{
    /// <summary>
    /// Downloads images and makes sprites of them.
    /// </summary>
    public static class UrlImageUtil
    {
        private const float DEFAULT_TIMEOUT = 30f;

        public static RSG.IPromise<Sprite> LoadImageByUrl(string url)
        {
            var promise = new RSG.Promise<Sprite>();
            Load(url, DEFAULT_TIMEOUT, promise.Resolve, promise.Reject);
            return promise;
        }

        public static StrangeIPromise LoadPictureByImageUrl(string url, float timeout)
        {
            var promise = new StrangePromise();
            Load(url, timeout, promise.Dispatch, promise.ReportFail);
            return promise;
        }

        private static void Load(string url, float timeout, Action<Sprite> onLoaded, Action<Exception> onFailed)
        {
            WebUtils.LoadAsset(url, timeout, false).Then(www =>
            {
                Texture2D texture = www.texture;
                // A download that completes without a texture is reported as a failure rather than
                // as a null sprite.
                if (texture == null)
                {
                    onFailed(new Exception("No image at " + url));
                    return;
                }
                onLoaded(Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f)));
            }).Catch(onFailed);
        }
    }
}
