/*
 * Builds a JBTextureAtlas either from textures already in memory or by downloading them first,
 * optionally through the disk cache.
 */
using System.Collections;
using System.Collections.Generic;
using MideRel.Coroutines;
using MideRel.Logs;
using MideRel.Textures.Composites;
using UnityEngine;

namespace MideRel.Textures
{
    public static class JellyTextureAtlasManager
    {
        public static JBTextureAtlas PackTextures(Texture2D[] textures, string[] keys = null, Shader shaderToUse = null)
        {
            return new JBTextureAtlas(keys, textures, shaderToUse);
        }

        /// <summary>
        /// Runs as a coroutine whose last yielded value is the JBTextureAtlas. If the key count
        /// differs from the URL count it ends without a result, and an exception from the loader is
        /// rethrown here.
        /// </summary>
        public static IEnumerator LoadAndPackTextures(string[] textureURLs, string[] keys = null, Shader shaderToUse = null, float singleTextureLoadTimeout = 5, int maxConcurrentTextureLoad = 1, Texture2D fallbackTexture = null, bool useCache = true)
        {
            if (textureURLs == null || textureURLs.Length == 0 || (keys != null && textureURLs.Length != keys.Length))
            {
                JellyLogger.Log("LoadAndPackTextures: Invalid parameters received!", LogLevelType.Warn);
                yield break;
            }

            var loadCoroutine = useCache ? new JellyCoroutine<TexturesLoadData>(JellyTextureCacheManager.GetTextures(textureURLs, singleTextureLoadTimeout, fallbackTexture, maxTextureLoadingAtOnce: maxConcurrentTextureLoad)) : new JellyCoroutine<TexturesLoadData>(JellyTextureUtil.LoadTexturesFromUrls(textureURLs, singleTextureLoadTimeout, fallbackTexture, maxTextureLoadingAtOnce: maxConcurrentTextureLoad));
            yield return loadCoroutine;

            if (loadCoroutine.Exception != null)
            {
                throw loadCoroutine.Exception;
            }

            var loadData = loadCoroutine.Value;

            var finalizedTextures = new List<Texture2D>(loadData.Textures.Length);
            var finalizedKeys = new List<string>(loadData.Textures.Length);

            // Null slots are dropped together with their keys, so keys stay aligned with the
            // packed textures. For URLs a, b and c where b fails with no fallback, the textures
            // become A and C and the keys ka and kc, so sprite index 1 then refers to C. With a
            // fallback texture, failed slots hold that texture and are packed.
            for (var textureIndex = 0; textureIndex < loadData.Textures.Length; textureIndex++)
            {
                if (loadData.Textures[textureIndex] != null)
                {
                    finalizedTextures.Add(loadData.Textures[textureIndex]);

                    if (keys != null)
                    {
                        finalizedKeys.Add(keys[textureIndex]);
                    }
                }
            }

            yield return JellyTextureAtlasManager.PackTextures(finalizedTextures.ToArray(), keys == null ? null : finalizedKeys.ToArray(), shaderToUse);
        }
    }
}
