/*
 * Downloads textures with UnityEngine.WWW under a per-texture timeout and returns a fallback
 * texture on failure. The batch loader runs single loads on the helper game object with a cap on
 * concurrency and fills its result arrays by index.
 */
using System.Collections;
using MideRel.Coroutines;
using MideRel.Coroutines.Yields.ConcereteYields;
using MideRel.Logs;
using MideRel.Textures.Composites;
using MideRel.Utils;
using UnityEngine;

namespace MideRel.Textures
{
    public static class JellyTextureUtil
    {
        /// <summary>
        /// Bad input yields TexturesLoadData with both arrays null instead of throwing. Throttling
        /// and collection by index work as in JellyTextureCacheManager.GetTextures: the GotValue
        /// handler stores each result at its URL's index and frees a slot, and the final wait lasts
        /// until every URL has reported.
        /// </summary>
        public static IEnumerator LoadTexturesFromUrls(string[] textureUrls, float maxTimeoutSecondsPerTexture = 15, Texture2D fallbackTexture = null, int maxTextureLoadingAtOnce = 1)
        {
            if (textureUrls == null || textureUrls.Length == 0 || maxTextureLoadingAtOnce < 1)
            {
                yield return new TexturesLoadData(null, null);
                yield break;
            }

            var textures = new Texture2D[textureUrls.Length];
            var didLoad = new bool[textureUrls.Length];

            var loadingTextures = 0;
            var loadedTextures = 0;

            for (var textureIndex = 0; textureIndex < textureUrls.Length; textureIndex++)
            {
                while (loadingTextures >= maxTextureLoadingAtOnce)
                {
                    yield return new WaitForFrame();
                }
                
                loadingTextures++;

                var coroutine = JBMonoHelper.HelperGameObject.StartJellyCoroutine<TextureLoadDataWithIdentifier>(LoadTextureFromUrlWithIdentifier(textureUrls[textureIndex], maxTimeoutSecondsPerTexture, fallbackTexture, textureIndex));
                coroutine.GotValue += (data =>
                    {
                        var identifier = (int)data.Identifier;
                        textures[identifier] = data.Texture;
                        didLoad[identifier] = data.DidLoad;
                        loadingTextures--;
                        loadedTextures++;
                    });
            }

            while (loadedTextures < textureUrls.Length)
            {
                yield return new WaitForFrame();
            }

            yield return new TexturesLoadData(didLoad, textures);
        }

        /// <summary>
        /// Wraps the single load so its result carries the index the batch loader needs.
        /// </summary>
        private static IEnumerator LoadTextureFromUrlWithIdentifier(string textureUrl, float maxTimeoutSeconds = 15, Texture2D fallbackTexture = null, object identifier = null)
        {
            var coroutine = new JellyCoroutine<TextureLoadData>(LoadTextureFromUrl(textureUrl, maxTimeoutSeconds, fallbackTexture));
            yield return coroutine;
            yield return new TextureLoadDataWithIdentifier(identifier, coroutine.Value.DidLoad, coroutine.Value.Texture);
        }

        public static IEnumerator LoadTextureFromUrl(string textureUrl, float maxTimeoutSeconds = 15, Texture2D fallbackTexture = null)
        {
            // The using block disposes the WWW request when the coroutine leaves the block,
            // including through yield break.
            using (var textureGetter = new WWW(textureUrl))
            {
                var wwwWait = new WaitForWWW(textureGetter, maxTimeoutSeconds);
                yield return wwwWait;

                // On timeout the fallback is returned with DidLoad false.
                if (wwwWait.DidTimeout)
                {
                    JellyLogger.Log("Texture loading timed out.", LogLevelType.Error, textureUrl);
                    yield return new TextureLoadData(false, fallbackTexture);
                    yield break;
                }

                // A non-empty error means no texture. A texture of exactly 8 by 8 pixels also
                // counts as a failed load and is destroyed before the fallback is returned.
                var texture = string.IsNullOrEmpty(textureGetter.error) ? textureGetter.texture : null;
                if (texture == null || (texture.width == 8 && texture.height == 8))
                {
                    if (texture != null) Object.Destroy(texture);
                    JellyLogger.Log("Failed to load texture from URL.", LogLevelType.Error, textureUrl);
                    yield return new TextureLoadData(false, fallbackTexture);
                    yield break;
                }

                yield return new TextureLoadData(true, texture);
            }
        }
    }
}
