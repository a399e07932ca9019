/*
 * Loads sprites from URLs and keeps one promise per URL in _imageCache, so repeated or concurrent
 * requests for a URL reuse a single load. A failed load removes its cache entry, so the next
 * request starts over. The batch method uses the same cache and returns sprites in input order.
 */
using System.Collections.Generic;
using System.Linq;
using BoardKings.Utils;
using RSG;
using UnityEngine;

namespace BoardKings.Services
{
    public class ImageLoader
    {
        #region Fields

        private readonly Dictionary<string, IPromise<Sprite>> _imageCache = new Dictionary<string, IPromise<Sprite>>();

        #endregion

        #region Public Api

        public IPromise<Sprite[]> LoadImagesPromise(string[] urls)
        {
            Promise<Sprite[]> finalPromise = new Promise<Sprite[]>();
            var loadedSprites = new Sprite[urls.Length];
            IPromise[] promises = new IPromise[urls.Length];

            for (int i = 0; i < urls.Length; i++)
            {
                // Copied each iteration because the callback runs later; capturing the shared loop
                // variable i would make every callback write to index urls.Length.
                var cachedI = i;
                var url = urls[i];
                if (!_imageCache.ContainsKey(url))
                {
                    var loadPromise = UrlImageUtil.LoadImageByUrl(url);
                    _imageCache[url] = loadPromise;
                    loadPromise.Catch(ex => { _imageCache.Remove(url); });
                }

                // Duplicate URLs in one batch share one cached promise, and each callback fills
                // its own slot.
                promises[i] = _imageCache[url]
                    .Then(sprite => loadedSprites[cachedI] = sprite)
                    .Finally(null);
            }

            // finalPromise resolves with the filled array once every per-URL promise resolves, and
            // rejects with the exception if any of them rejects.
            Promise.All(promises)
                .Then(() => { finalPromise.Resolve(loadedSprites); })
                .Catch(ex => { finalPromise.Reject(ex); });

            return finalPromise;
        }

        public IPromise<Sprite> LoadImagePromise(string url)
        {
            IPromise<Sprite> imagePromise;
            if (!_imageCache.TryGetValue(url, out imagePromise))
            {
                _imageCache[url] = imagePromise = UrlImageUtil.LoadImageByUrl(url);
                imagePromise.Catch(ex => { _imageCache.Remove(url); });
            }

            return imagePromise;
        }

        #endregion

    }
}
