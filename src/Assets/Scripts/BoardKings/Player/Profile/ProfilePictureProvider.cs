/*
 * Turns a player, a bare URL or a batch of picture ids into a sprite. Each single request gets
 * back a loader that wraps a promise, and that promise is fulfilled from the cache, by a download,
 * or with a fallback when the download fails or yields null. One sprite cache is shared by every
 * path and is keyed by image id, Facebook id or full URL, so a picture fetched by CachePlayers or
 * by an earlier request is not fetched again. Flat avatar sprites have a cache of their own, keyed
 * by avatar id. Initialize runs after injection and sets the bot picture URL format before any
 * player request uses it.
 */
namespace BoardKings.Player.Profile
{
    using System;
    using System.Collections.Generic;
    using External.Facebook;
    using Game.Configuration;
    using MideRel.Configuration.Interfaces;
    using MideRel.Extensions;
    using MideRel.Textures;
    using MideRel.Utils;
    using strange.extensions.promise.api;
    using strange.extensions.promise.impl;
    using UnityEngine;
    using Utils;
    using Utils.Web;

    using Promise = strange.extensions.promise.impl.Promise;

    public class ProfilePictureProvider : IProfilePictureProvider
    {
        /// <summary>
        /// Passed to the URL image loader for bot pictures, and also for full-URL requests.
        /// </summary>
        private const int SINGLE_BOT_IMAGE_LOAD_TIMEOUT = 5;
        /// <summary>
        /// Passed to the atlas loader for each picture that CachePlayers fetches.
        /// </summary>
        private const int SINGLE_PROFILE_PIC_LOAD_TIMEOUT = 5;

        /// <summary>
        /// A pivot of (0.5, 0.5), so sprites cut from the atlas are centred.
        /// </summary>
        private static readonly Vector2 CenterPivot = Vector2.one * 0.5f;

        private Sprite _defaultAvatar;
        /// <summary>
        /// An id that is missing from a loaded atlas is stored here as null, and a later cache hit
        /// dispatches that null.
        /// </summary>
        private readonly Dictionary<string, Sprite> _profilePictureSpriteCache = new Dictionary<string, Sprite>();
        private readonly Dictionary<int, Sprite> _flatAvatarSpriteCache = new Dictionary<int, Sprite>();
        /// <summary>
        /// Replaced in Initialize. For example, image id "bot7" becomes
        /// "&lt;repository&gt;/bot7.jpg".
        /// </summary>
        private string _botImageUrlFormat = "{0}.jpg";

        #region Dependecies

        [Inject]
        public IBKFacebookService BKFacebookService { get; set; }

        [Inject]
        public IConfigurationManager ConfigurationManager { get; private set; }

        [Inject]
        public Avatars.IAvatarsResourceProvider AvatarsResourceProvider { get; private set; }

        [Inject]
        public Themes.IThemeAssetsProvider ThemeAssetsProvider { get; private set; }

        [Inject]
        public Inventory.IInventoryModel InventoryModel { get; private set; }

        #endregion

        public Sprite DefaultAvatar
        {
            get { return _defaultAvatar; }
        }

        public ProfilePictureProvider()
        {
            // Loaded in the constructor, so DefaultAvatar can be used before injection and before
            // Initialize.
            _defaultAvatar = Resources.Load<Sprite>("Fixed/DefaultFlatAvatar");
        }

        [PostConstruct]
        public void Initialize()
        {
            var staticFilesServerConfiguration = ConfigurationManager.GetConfiguration<StaticFilesServerConfiguration>();
            // Adds "/{0}.jpg" to the configured repository URL, and string.Format later fills in
            // player.ImageId.
            _botImageUrlFormat = UrlUtils.CombineUriToString(staticFilesServerConfiguration.RepositoryUrl, "/{0}.jpg");
        }

        public IPromise CachePlayers(string[] pictureUrls, string[] pictureIds)
        {
            ArgumentValidator.AssertNotNull(pictureUrls, "pictureUrls");
            ArgumentValidator.AssertNotNull(pictureIds, "pictureIds");

            // The two arrays pair up by index: pictureIds[i] becomes the cache key for the picture
            // downloaded from pictureUrls[i].
            if (pictureUrls.Length != pictureIds.Length)
                throw new InvalidOperationException("Not all picture URLs have relevant IDs");

            var loadPromise = new Promise();

            var atlasRequest =
                JBMonoHelper.HelperGameObject.StartJellyCoroutine<JBTextureAtlas>(
                    JellyTextureAtlasManager.LoadAndPackTextures(pictureUrls, pictureIds, null,
                                                                 SINGLE_PROFILE_PIC_LOAD_TIMEOUT));
            // Sprites are cached before Dispatch, so listeners that call GetProfilePictureLoader
            // at once get cache hits. If the atlas request never yields a value, the promise is
            // never dispatched.
            atlasRequest.GotValue += (atlas) =>
                                    {
                                        CachePlayerPicturesToSprites(atlas, pictureIds);
                                        loadPromise.Dispatch();
                                    };
            return loadPromise;
        }

        private void CachePlayerPicturesToSprites(JBTextureAtlas atlas, string[] pictureIds)
        {
            // Overwrites entries that already exist, including fallbacks stored earlier by a
            // failed load.
            foreach (string pictureId in pictureIds)
                _profilePictureSpriteCache[pictureId] = CreateProfilePictureSprite(atlas, pictureId);
        }

        private Sprite CreateProfilePictureSprite(JBTextureAtlas atlas, string pictureId)
        {
            Rect? spriteRect = atlas.GetSpriteRectByKey(pictureId);

            // A key with no rect in the atlas becomes a null sprite rather than an exception.
            if (!spriteRect.HasValue)
                return null;

            return Sprite.Create(atlas.AtlasTexture, spriteRect.Value, CenterPivot);
        }

        public IProfilePictureLoader GetProfilePictureLoader(BasePlayer player)
        {
            // The loader is returned at once. Its promise may already be fulfilled (null player,
            // cache hit) or may be fulfilled later by a download or a theme callback.
            IPromise<Sprite> loadSpritePromise = new Promise<Sprite>();
            var profilePictureLoader = new ProfilePictureLoader(loadSpritePromise, this);

            // A download failure still fulfils the promise, using the player's flat avatar.
            var exceptionCallBack = new Action<Exception>(exception => OnSpritePromiseFail(player, loadSpritePromise));

            if (player == null)
            {
                loadSpritePromise.Dispatch(_defaultAvatar);
            }
            else
            {
                // ImageId takes precedence over FacebookId. Players with an image id are loaded
                // from the static files server.
                if (!string.IsNullOrEmpty(player.ImageId))
                {
                    if (TryGetCachedPictureById(player.ImageId, loadSpritePromise))
                        return profilePictureLoader;

                    string imageUrl = string.Format(_botImageUrlFormat, player.ImageId);

                    UrlImageUtil.LoadPictureByImageUrl(imageUrl, SINGLE_BOT_IMAGE_LOAD_TIMEOUT)
                        .Then(promisedSprite => HandleSpritePromise(player, promisedSprite, loadSpritePromise))
                        .Fail(exceptionCallBack);

                    return profilePictureLoader;
                }

                // With neither id set, the player gets a themed flat avatar instead of a
                // downloaded picture.
                if (string.IsNullOrEmpty(player.FacebookId))
                {
                    // The flat sprite is dispatched only once the avatar's theme assets are ready.
                    // The result is not put in the profile cache.
                    int themeId = InventoryModel.InventoryData.GetAvatarTheme(player.Avatar).ThemeId;
                    ThemeAssetsProvider.GetThemeReadyPromise(themeId)
                        .Then(() => loadSpritePromise.Dispatch(GetFlatAvatarSprite(player.Avatar)));
                    return profilePictureLoader;
                }

                if (TryGetCachedPictureById(player.FacebookId, loadSpritePromise))
                    return profilePictureLoader;

                BKFacebookService.LoadProfilePictureByFacebookId(player.FacebookId)
                                 .Then(promisedSprite => HandleSpritePromise(player, promisedSprite, loadSpritePromise))
                                 .Fail(exceptionCallBack);
            }
            return profilePictureLoader;
        }

        /// <summary>
        /// Same flow as the player overload, except the full URL is the cache key and every
        /// fallback is the default avatar rather than a flat avatar.
        /// </summary>
        public IProfilePictureLoader GetProfilePictureLoader(string fullURL)
        {
            Promise<Sprite> loadSpritePromise = new Promise<Sprite>();
            var profilePictureLoader = new ProfilePictureLoader(loadSpritePromise, this);

            var exceptionCallBack = new Action<Exception>(exception => OnSpritePromiseFail(fullURL, loadSpritePromise));

            if (fullURL.IsNullOrEmpty())
            {
                loadSpritePromise.Dispatch(_defaultAvatar);
            }
            else
            {
                if (TryGetCachedPictureById(fullURL, loadSpritePromise))
                    return profilePictureLoader;

                LoadProfilePictureByFullURL(fullURL)
                    .Then(promisedSprite => HandleSpritePromise(fullURL, promisedSprite, loadSpritePromise))
                    .Fail(exceptionCallBack);
                return profilePictureLoader;
            }
            return profilePictureLoader;
        }

        public IPromise<Sprite> LoadProfilePictureByFullURL(string fullURL)
        {
            return UrlImageUtil.LoadPictureByImageUrl(fullURL, SINGLE_BOT_IMAGE_LOAD_TIMEOUT);
        }

        /// <summary>
        /// On a hit, dispatches synchronously and returns true, so the caller must return without
        /// starting a download.
        /// </summary>
        private bool TryGetCachedPictureById(string id, IPromise<Sprite> promise)
        {
            Sprite cachedSprite;

            if (_profilePictureSpriteCache.TryGetValue(id, out cachedSprite))
            {
                promise.Dispatch(cachedSprite);
                return true;
            }
            return false;
        }

        /// <summary>
        /// The fallback is cached under the player's id, so later requests for the same player get
        /// it without downloading again.
        /// </summary>
        private void OnSpritePromiseFail(BasePlayer player, IPromise<Sprite> promise)
        {
            Sprite defaultAvatarSprite = GetFlatAvatarSprite(player.Avatar);
            promise.Dispatch(defaultAvatarSprite);

            CacheProfilePicture(player, defaultAvatarSprite);
        }

        private void OnSpritePromiseFail(string fullURL, IPromise<Sprite> promise)
        {
            promise.Dispatch(_defaultAvatar);

            CacheProfilePicture(fullURL, DefaultAvatar);
        }

        /// <summary>
        /// FacebookId takes precedence as the key. If both ids are empty, nothing is cached.
        /// </summary>
        private void CacheProfilePicture(BasePlayer player, Sprite flatAvatarSprite)
        {
            if (!string.IsNullOrEmpty(player.FacebookId))
                _profilePictureSpriteCache[player.FacebookId] = flatAvatarSprite;
            else if (!string.IsNullOrEmpty(player.ImageId))
                _profilePictureSpriteCache[player.ImageId] = flatAvatarSprite;
        }

        private void CacheProfilePicture(string fullURL, Sprite defaultAvatarSprite)
        {
            if (!string.IsNullOrEmpty(fullURL))
                _profilePictureSpriteCache[fullURL] = defaultAvatarSprite;
        }

        /// <summary>
        /// On a null result, the fallback is cached under the avatar id as text (avatar 12 gives
        /// key "12"), not under the player's image or Facebook id.
        /// </summary>
        private void HandleSpritePromise(BasePlayer player, Sprite promisedSprite, IPromise<Sprite> promise)
        {
            if (promisedSprite == null)
            {
                Sprite defaultAvatarSprite = GetFlatAvatarSprite(player.Avatar);
                promise.Dispatch(defaultAvatarSprite);
                _profilePictureSpriteCache[player.Avatar.ToString()] = defaultAvatarSprite;
            }
            else
            {
                promise.Dispatch(promisedSprite);
                CacheProfilePicture(player, promisedSprite);
            }
        }

        /// <summary>
        /// A null result is not cached, so the next request for this URL downloads again.
        /// </summary>
        private void HandleSpritePromise(string fullURL, Sprite promisedSprite, IPromise<Sprite> promise)
        {
            if (promisedSprite == null)
            {
                Sprite defaultAvatarSprite = _defaultAvatar;
                promise.Dispatch(defaultAvatarSprite);
            }
            else
            {
                promise.Dispatch(promisedSprite);
                CacheProfilePicture(fullURL, promisedSprite);
            }
        }

        /// <summary>
        /// The lookup result is cached even when it falls back to the default avatar, so each
        /// avatar id hits AvatarsResourceProvider at most once.
        /// </summary>
        private Sprite GetFlatAvatarSprite(int avatarId)
        {
            Sprite avatarFlatSprite;
            if (!_flatAvatarSpriteCache.TryGetValue(avatarId, out avatarFlatSprite))
            {
                avatarFlatSprite = AvatarsResourceProvider.GetFlatAvatarSprite(avatarId);

                // Uses Unity's object truthiness, so both null and a destroyed sprite fall back to
                // the default avatar.
                if (!avatarFlatSprite)
                    avatarFlatSprite = _defaultAvatar;

                _flatAvatarSpriteCache.Add(avatarId, avatarFlatSprite);
            }
            return avatarFlatSprite;
        }
    }
}
