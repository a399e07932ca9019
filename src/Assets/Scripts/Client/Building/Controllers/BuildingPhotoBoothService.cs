/*
 * Produces sprites of buildings for a given photo type, caching each pending promise under a key
 * made from the building's data string and the photo type. On a cache miss the building is
 * borrowed from the given resource provider, then photographed by the SpritePhotoBooth that the
 * serialized assignments match to the photo type, and then returned with CleanUp. Load failures
 * and a missing booth reject the returned promise rather than throwing to the caller.
 */
using System;
using JetBrains.Annotations;
using RSG;
using BoardKings.Building.BuildingLoader;
using BoardKings.Logs;
using BoardKings.Utils.Cache;
using BoardKings.Utils.SpritePhotoBooth;
using UnityEngine;

namespace BoardKings.Building
{
    public class BuildingPhotoBoothService : MonoBehaviour, IBuildingPhotoBoothService
    {
        [UsedImplicitly]
        [Inject]
        public IBKLoggingService BKLoggingService { get; private set; }

        #region Properties
        
        private const string ERROR_SPRITE_NOT_AVAILABLE_MESSAGE = "Could not borrow building for Sprite photobooth, sprite will be null!";
        
        private const int MAX_MEMORY_CACHE_SIZE = 50;

        /// <summary>
        /// The promise is stored before it settles, so later calls with the same key share one
        /// render, and get the same outcome whether it resolves or rejects.
        /// </summary>
        private readonly MemoryCache<string, Promise<Sprite>> _buildingSpriteCache = new MemoryCache<string, Promise<Sprite>>(MAX_MEMORY_CACHE_SIZE);
        
        [SerializeField]
        private PhotoBoothAssignment[] _photoBoothAssignments;
        
        #endregion

        #region Interfaces

        public IPromise<Sprite> CreateAvatar(BuildingPhotoType photoType, IBuildingResourceProvider buildingResourceProvider, int worldId, BuildingData buildingData)
        {
            Promise<Sprite> promise;
            // The key joins the data string and the photo type with a colon, so equal building
            // data photographed as two different types gives two entries.
            string photoCheckSum = ChecksumPhoto(buildingData, photoType);
            
            bool didHit = _buildingSpriteCache.TryGet(photoCheckSum, out promise);
            
            // Cache miss
            if (!didHit)
            {
                promise = CreateUncachedAvatar(photoType, buildingResourceProvider, worldId, buildingData);
                // Caching happens right away, so a second request made while the first is still
                // loading reuses this promise instead of starting another load.
                _buildingSpriteCache.Cache(photoCheckSum, promise);
            }
            
            return promise;
        }
        
        #endregion

        #region Protected - Overrides
        
        /// <summary>
        /// A null promise from GetBuilding is answered with a logged warning and an already
        /// rejected promise, so callers always get a promise back.
        /// </summary>
        private Promise<Sprite> CreateUncachedAvatar(BuildingPhotoType photoType, IBuildingResourceProvider buildingResourceProvider, int worldId, BuildingData buildingData)
        {
            Promise<Sprite> result = new Promise<Sprite>();
            
            IPromise<ILoadedBuilding> loadBuildingPromise = buildingResourceProvider.GetBuilding(buildingData);

            // User is trying to borrow a null building due to UI inaccuracy, reject the sprite promise
            if (loadBuildingPromise == null)
            {
                BKLoggingService.Log(ERROR_SPRITE_NOT_AVAILABLE_MESSAGE, MideRel.Logs.LogLevelType.Warn);
                result.Reject(new Exception(ERROR_SPRITE_NOT_AVAILABLE_MESSAGE));
                return result;
            }

            // The booth is looked up inside the callback, so a photo type with no assignment
            // throws NotSupportedException there; RSG turns that into a rejection, which the Catch
            // forwards to the result.
            loadBuildingPromise.Then(loadedBuilding =>
            {
                SpritePhotoBooth spritePhotoBooth = GetSpritePhotoBooth(photoType);
                ResolvePromiseWithBuildingSprite(result, loadedBuilding.GameObject, spritePhotoBooth);
                
                // Return building
                loadedBuilding.CleanUp();
            }).Catch(ex => result.Reject(ex));
            
            return result;
        }
        
        #endregion
        
        #region Functions

        private void ResolvePromiseWithBuildingSprite(Promise<Sprite> promiseToResolve, GameObject buildingGameObject, SpritePhotoBooth spritePhotoBooth)
        {
            Transform buildingTransform = buildingGameObject.transform;
            Sprite sprite = spritePhotoBooth.CreateAvatar(buildingTransform);
            promiseToResolve.Resolve(sprite);
        }
        
        private string ChecksumPhoto(BuildingData buildingData, BuildingPhotoType photoType)
        {
            return buildingData.GetDataString() + ":" + photoType;
        }

        /// <summary>
        /// Linear search over the inspector array; the first matching assignment wins, and a type
        /// with no match throws.
        /// </summary>
        private SpritePhotoBooth GetSpritePhotoBooth(BuildingPhotoType buildingPhotoType)
        {
            foreach (PhotoBoothAssignment assignment in _photoBoothAssignments)
            {
                if (assignment.BoothType == buildingPhotoType)
                    return assignment.SpritePhotoBooth;
            }
            throw new NotSupportedException("No photo booth for building photo type: " + buildingPhotoType);
        }
        
        #endregion
        
        #region Nested

        /// <summary>
        /// Serializable so the assignment array can be filled in the Unity inspector.
        /// </summary>
        [Serializable]
        protected class PhotoBoothAssignment
        {
            public BuildingPhotoType BoothType;
            public SpritePhotoBooth SpritePhotoBooth;
        }
        
        #endregion
    }
}
