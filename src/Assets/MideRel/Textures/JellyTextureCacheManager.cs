/*
 * Loads textures by URL through a disk cache. Downloaded images are saved as PNG files under
 * Application.persistentDataPath, and the day each was saved is kept in PlayerPrefs under a key
 * built from the same file name. GetTexture serves a cached file while its saved date is within
 * CacheWindowDays; otherwise it deletes the entry, downloads through JellyTextureUtil and stores
 * the result. GetTextures runs GetTexture for many URLs with a cap on concurrent loads. Both are
 * coroutines whose last yielded value carries the result.
 */
using System;
using System.Collections;
using System.IO;
using MideRel.Coroutines;
using MideRel.Coroutines.Yields.ConcereteYields;
using MideRel.Logs;
using MideRel.Textures.Composites;
using MideRel.Utils;
using UnityEngine;

namespace MideRel.Textures
{
    public static class JellyTextureCacheManager
    {
        /// <summary>
        /// Values of zero or below are logged and ignored, which keeps the previous window (7 days
        /// by default).
        /// </summary>
        public static int CacheWindowDays
        {
            get
            {
                return _cacheWindowDays;
            }
            set
            {
                if (value <= 0)
                {
                    JellyLogger.Log("TextureCacheManager: Attempted to set negative number to CacheWindowDays", LogLevelType.Warn);
                    return;
                }
                _cacheWindowDays = value;
            }
        }

        /// <summary>
        /// Unlike JellyTextureUtil.LoadTexturesFromUrls, this throws on invalid input. Each URL
        /// starts on the helper game object as its own coroutine, tagged with its index.
        /// </summary>
        public static IEnumerator GetTextures(string[] textureURLs, float timeoutSeconds = 5, Texture2D fallbackTexture = null, bool loadFromWebIfNotCachced = true, int maxTextureLoadingAtOnce = 1)
        {
            if (textureURLs == null || textureURLs.Length == 0 || maxTextureLoadingAtOnce < 1)
            {
                throw new Exception("GetTextures: Received invalid parameters.");
            }

            var textures = new Texture2D[textureURLs.Length];
            var didLoad = new bool[textureURLs.Length];

            var loadingTextures = 0;
            var loadedTextures = 0;

            for (var textureIndex = 0; textureIndex < textureURLs.Length; textureIndex++)
            {
                // With maxTextureLoadingAtOnce 2 and five URLs, the loop starts two loads, then
                // waits one frame at a time until a GotValue handler decrements loadingTextures,
                // and only then starts the third.
                while (loadingTextures >= maxTextureLoadingAtOnce)
                {
                    yield return new WaitForFrame();
                }
                
                loadingTextures++;

                var coroutine = JBMonoHelper.HelperGameObject.StartJellyCoroutine<TextureLoadDataWithIdentifier>(GetTextureWithIdentifier(textureURLs[textureIndex], timeoutSeconds, fallbackTexture, loadFromWebIfNotCachced, textureIndex));
                // The handler frees a slot and stores the result at its index, so completion order
                // does not matter. The final wait below ends only after every load has reported
                // one value through this handler.
                coroutine.GotValue += (data =>
                {
                    loadingTextures--;
                    loadedTextures++;
                    var identifier = (int)data.Identifier;
                    didLoad[identifier] = data.DidLoad;
                    textures[identifier] = data.Texture;
                });
            }

            while (loadedTextures < textureURLs.Length)
            {
                yield return new WaitForFrame();
            }

            yield return new TexturesLoadData(didLoad, textures);
        }

        /// <summary>
        /// Turns a failed child load into an ordinary result, with the fallback texture and DidLoad
        /// false, so the batch still receives a value for this index.
        /// </summary>
        private static IEnumerator GetTextureWithIdentifier(string textureURL, float timeoutSeconds = 5, Texture2D fallbackTexture = null, bool loadFromWebIfNotCachced = true, object identifier = null)
        {
            var coroutine = new JellyCoroutine<TextureLoadData>(GetTexture(textureURL, timeoutSeconds, fallbackTexture, loadFromWebIfNotCachced));
            yield return coroutine;
            if (coroutine.Exception != null)
            {
                yield return new TextureLoadDataWithIdentifier(identifier, false, fallbackTexture);
                yield break;
            }
            yield return new TextureLoadDataWithIdentifier(identifier, coroutine.Value.DidLoad, coroutine.Value.Texture);
        }

        /// <summary>
        /// Order of steps: an empty URL returns the fallback; a fresh cached file is returned as
        /// is; otherwise the cache entry is deleted and, if allowed, the URL is downloaded, stored
        /// on success and returned. A download exception is rethrown.
        /// </summary>
        public static IEnumerator GetTexture(string textureURL, float timeoutSeconds = 5, Texture2D fallbackTexture = null, bool loadFromWebIfNotCachced = true)
        {
            if (string.IsNullOrEmpty(textureURL))
            {
                yield return new TextureLoadData(false, fallbackTexture);
                yield break;
            }

            var cachedTextureDate = GetTextureCacheDate(textureURL);
            if (cachedTextureDate.HasValue)
            {
                // The stored value is a date with no time, so the window counts from midnight. A
                // texture cached at any hour of day D with a 7-day window is used until the
                // midnight that starts day D+7.
                if (cachedTextureDate.Value.AddDays(CacheWindowDays) > DateTime.Now)
                {
                    var loadCoroutine = new JellyCoroutine<TextureLoadData>(JellyTextureUtil.LoadTextureFromUrl("file://" + GetFilePath(textureURL), timeoutSeconds, fallbackTexture));
                    yield return loadCoroutine;
                    // The cached result is yielded before it is checked. When the file failed to
                    // load, execution falls through to the download path below.
                    yield return loadCoroutine.Value;

                    if (loadCoroutine.Value.DidLoad)
                    {
                        yield break;
                    }
                }
            }

            // Reached when there is no entry, when the date has expired or cannot be parsed, or
            // when the file read failed. Clearing first keeps a stale file from being served
            // again.
            DeleteTextureCache(textureURL);

            JellyLogger.Log("No cached image found for '{0}'.", LogLevelType.Trace, textureURL);

            if (!loadFromWebIfNotCachced)
            {
                yield return new TextureLoadData(false, fallbackTexture);
                yield break;
            }

            var loadTextureCoroutine = new JellyCoroutine<TextureLoadData>(JellyTextureUtil.LoadTextureFromUrl(textureURL, timeoutSeconds, fallbackTexture));
            yield return loadTextureCoroutine;

            if (loadTextureCoroutine.Exception != null)
            {
                JellyLogger.Log("Load texture coroutine failed for '{0}'.", LogLevelType.Trace, textureURL);
                throw loadTextureCoroutine.Exception;
            }

            var texture = loadTextureCoroutine.Value.Texture;

            // Unity's == against the fallback also catches a failed load with no fallback, because
            // both sides are then null. The date is cleared so the URL counts as uncached.
            if (texture == fallbackTexture)
            {
                JellyLogger.Log("Didn't receieve a texture for '{0}'.", LogLevelType.Trace, textureURL);
                ClearTextureCacheDate(textureURL);
                yield return new TextureLoadData(false, fallbackTexture);
                yield break;
            }

            // Only a successful download is written to disk.
            if (loadTextureCoroutine.Value.DidLoad)
            {
                StoreTexture(texture, textureURL);
            }

            yield return new TextureLoadData(true, texture);
        }

        /// <summary>
        /// The cache date is set only after the PNG bytes were written without an exception. A
        /// failed write therefore leaves the URL uncached, and the next GetTexture downloads it
        /// again.
        /// </summary>
        private static void StoreTexture(Texture2D toStore, string textureURL)
        {
            if (toStore == null || string.IsNullOrEmpty(textureURL))
            {
                return;
            }

            JellyLogger.Log("Caching texture '{0}'.", LogLevelType.Trace, textureURL);

            FileStream stream = null;
            BinaryWriter writer = null;
            var exceptionOccured = false;
            try
            {
                var bytes = toStore.EncodeToPNG();

                var path = GetFilePath(textureURL);
                stream = new FileStream(path, FileMode.OpenOrCreate);
                writer = new BinaryWriter(stream);
                writer.Write(bytes);
            }
            catch(Exception exception)
            {
                JellyLogger.Log(string.Format("Exception while trying to cache texture:\n{0}\n{1}", exception.Message, exception.StackTrace), LogLevelType.Exception);
                exceptionOccured = true;
            }
            finally
            {
                if (writer != null)
                {
                    writer.Close();
                }

                if (stream != null)
                {
                    stream.Close();
                }
            }

            if (!exceptionOccured)
            {
                SetTextureCacheDate(textureURL);
            }
        }

        /// <summary>
        /// Does nothing when no date is recorded for the URL, even if a file exists. A file
        /// deletion error is logged, and the date is still cleared.
        /// </summary>
        public static void DeleteTextureCache(string textureURL)
        {
            var textureCacheDate = GetTextureCacheDate(textureURL);
            if (!textureCacheDate.HasValue)
            {
                JellyLogger.Log("DeleteTextureCache: Cached texture not found.", LogLevelType.Trace);
                return;
            }

            try
            {
                var path = GetFilePath(textureURL);
                if (File.Exists(path))
                {
                    File.Delete(path);
                }
            }
            catch(Exception exception)
            {
                JellyLogger.Log(string.Format("Exception while trying to delete cached texture:\n{0}\n{1}", exception.Message, exception.StackTrace), LogLevelType.Exception);
            }

            ClearTextureCacheDate(textureURL);

            JellyLogger.Log("Deleted cached texture '{0}'.", LogLevelType.Trace, textureURL);
        }

        private static void SetTextureCacheDate(string textureURL)
        {
            JellyLogger.Log("Setting cache date for texture '{0}'.", LogLevelType.Trace, textureURL);
            PlayerPrefs.SetString(GetFilePlayerPrefsKey(textureURL), DateTime.Now.ToShortDateString());
        }

        private static void ClearTextureCacheDate(string textureURL)
        {
            PlayerPrefs.DeleteKey(GetFilePlayerPrefsKey(textureURL));
        }

        /// <summary>
        /// Missing dates and unparsable dates both return null, which callers treat as no cache.
        /// </summary>
        private static DateTime? GetTextureCacheDate(string textureURL)
        {
            var key = PlayerPrefs.GetString(GetFilePlayerPrefsKey(textureURL), string.Empty);
            if (key == string.Empty)
            {
                return null;
            }

            DateTime cacheDate;
            if (!DateTime.TryParse(key, out cacheDate))
            {
                return null;
            }

            return cacheDate;
        }

        private static string GetFilePlayerPrefsKey(string textureURL)
        {
            return string.Format(UNFORMATTED_CACHED_FILE_PLAYERPREFS_KEY, GetFileNameByURL(textureURL));
        }

        /// <summary>
        /// The file name is the URL string's hash code plus .png; the PlayerPrefs key appends
        /// _cache to that name.
        /// </summary>
        private static string GetFileNameByURL(string textureURL)
        {
            return string.Format("{0}.png", textureURL.GetHashCode());
        }

        private static string GetFilePath(string textureURL)
        {
            return Path.Combine(Application.persistentDataPath, GetFileNameByURL(textureURL));
        }

        private const string UNFORMATTED_CACHED_FILE_PLAYERPREFS_KEY = "{0}_cache";

        private static int _cacheWindowDays = 7;
    }
}
