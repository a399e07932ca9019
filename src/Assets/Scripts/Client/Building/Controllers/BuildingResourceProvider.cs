/*
 * Supplies building game objects and the checks around them: loaded building models through a root
 * building loader, landmarks through the landmark provider, and pooled for-sale signs and rubble.
 * Initialize has to run before the other members, because it reads the configuration, counts the
 * piggy bank levels, loads and pools prefabs from Resources, creates the loader, and subscribes to
 * theme changes. Loaded houses and house rubble take the current board skin, and dependency
 * buildings take fixed materials. WaitForBuildingImmediateAvailability preloads a set of
 * buildings, optionally some levels ahead, then polls in a coroutine and resolves only when every
 * one reports Available, rejecting on timeout.
 */
using JetBrains.Annotations;
using RSG;
using BoardKings.Building.BuildingLoader;
using BoardKings.Game.Configuration;
using BoardKings.Logs;
using BoardKings.Themes.Data;
using BoardKings.Themes.Signals;
using BoardKings.Utils;
using BoardKings.Utils.Extensions;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BoardKings.Utils.RSGPromiseExtensions;
using MideRel.Configuration.Interfaces;
using MideRel.Logs;
using MideRel.Utils;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

namespace BoardKings.Building
{
    public struct BuildingPrefabData
    {
        public int WorldId;
        public int BuildingId;
        public int TileCount;
        public int Level;

        public override string ToString()
        {
            return $"[BuildingPrefabData: WorldId={WorldId}, BuildingId={BuildingId}, TileCount={TileCount}, Level={Level}]";
        }
    }

    public class BuildingResourceProvider : IBuildingResourceProvider
    {

        [UsedImplicitly]
        [Inject]
        public IConfigurationManager ConfigurationManager { get; private set; }

        /// <summary>
        /// Set in Initialize; it supplies the piggy bank level count and the per-world building
        /// configuration lists.
        /// </summary>
        private BoardKingsConfiguration _mainConfiguration;

        [UsedImplicitly]
        [Inject]
        public ApplyNewThemeSignal ApplyNewThemeSignal { get; private set; }
        
        [UsedImplicitly]
        [Inject]
        public IBKLoggingService BKLoggingService { get; private set; }

        [UsedImplicitly]
        [Inject]
        public ILandmarkProvider LandmarkProvider { get; private set; }

        #region Properties

        /// <summary>
        /// Index into DependencyConfiguration that Initialize reads the piggy bank's level count
        /// from.
        /// </summary>
        private const int DEPENDENCY_WORLD_INDEX = 0;
        
        /// <summary>
        /// Filled by ThemeUtils.ApplyFixedMapSkin in Initialize and applied to every loaded
        /// dependency building.
        /// </summary>
        private readonly FixedMaterialsData _fixedMaterialsData = new FixedMaterialsData();

        private GameObject _forSaleSign;
        private GameObject _takeBackAnimation;

        private IBuildingLoader _buildingLoader;

        /// <summary>
        /// Sizes _piggyRubbleLevels, one broken prefab per piggy bank level.
        /// </summary>
        private int _piggyLevelCount;
        private GameObject[] _piggyRubbleLevels;
        private const int HOUSE_RUBBLE_COUNT = 3;
        private PoolableRubbleModel[] _houseRubbles;
        #endregion

        #region Protected - Functions
        
        /// <summary>
        /// Computed lazily by GetForSaleSignOffset the first time it is needed.
        /// </summary>
        private BuildingOffsetData _forSaleSignOffsetData;
        /// <summary>
        /// Stays null until the first theme signal's promise resolves; GetBuilding and GetRubble
        /// pass on whatever is stored at the time.
        /// </summary>
        private IBoardSkinData _currentBoardSkin;
        
        #endregion

        #region Event Handles

        /// <summary>
        /// The skin is recorded only when the promise resolves, so a rejected theme promise keeps
        /// the previous skin.
        /// </summary>
        private void OnBoardSkinChanged(IPromise<IBoardSkinData> skinDataPromise)
        {
            skinDataPromise.Then(skinData =>
            {
                _currentBoardSkin = skinData;
            });
        }

        #endregion
        
        #region Functions
        
        /// <summary>
        /// The configuration must be read before CacheRubble, since the piggy rubble array is sized
        /// from _piggyLevelCount. The fixed materials are also prepared here, before any dependency
        /// can be loaded.
        /// </summary>
        public void Initialize()
        {
            _mainConfiguration = ConfigurationManager.GetConfiguration<BoardKingsConfiguration>();
            byte id = BoardKingsConfiguration.GetZeroBasedBuildingId(BuildingType.PiggyBank, 0);
            _piggyLevelCount = _mainConfiguration.DependencyConfiguration[DEPENDENCY_WORLD_INDEX][id].Levels;
            ThemeUtils.ApplyFixedMapSkin(_fixedMaterialsData);
            CacheForSaleSign();
            CacheRubble();
            SetupBuildingLoaders();
            ApplyNewThemeSignal.AddListener(OnBoardSkinChanged);
        }

        /// <summary>
        /// Needs Initialize first, because the loader is only created there.
        /// </summary>
        public void PreloadBuildings()
        {
            _buildingLoader.PreloadAll();
        }

        private void SetupBuildingLoaders()
        {
            _buildingLoader = new BuildingLoader.Root.BKRootBuildingLoader(ConfigurationManager, BKLoggingService);
        }

        #region For Sale Sign

        public ForSaleSignController GetForSaleSign()
        {
            return FastPoolManager.GetPool(_forSaleSign).FastInstantiate<ForSaleSignController>();
        }

        public void ReturnForSaleSign(ForSaleSignController instance)
        {
            FastPoolManager.GetPool(_forSaleSign).FastDestroy(instance);
        }
        
        private void CacheForSaleSign()
        {
            _forSaleSign = Resources.Load<GameObject>("ForSaleSign/ForSaleSign");
            FastPool pool = FastPoolManager.CreatePool(_forSaleSign);
            pool.ParentOnCache = true;
        }
        
        #endregion

        #region Coins Flying Animation
        public GameObject GetTakeBackAnimation()
        {
            return FastPoolManager.GetPool(_takeBackAnimation).FastInstantiate();
        }

        public void ReturnTakeBackAnimation(GameObject instance)
        {
            FastPoolManager.GetPool(_takeBackAnimation).FastDestroy(instance);
        }
        #endregion

        #region Buildings

        /// <summary>
        /// Pools three house debris prefabs, Rubble/Debris_1 to Debris_3, and one broken piggy bank
        /// prefab per level. The level number is appended after "LV0", so level 1 loads
        /// "W01_D04_T4_LV01_Broken".
        /// </summary>
        private void CacheRubble()
        {
            _houseRubbles = new PoolableRubbleModel[HOUSE_RUBBLE_COUNT];
            for (int i = 0; i < HOUSE_RUBBLE_COUNT; i++)
            {
                _houseRubbles[i] = new PoolableRubbleModel();
                _houseRubbles[i].Id = i;
                _houseRubbles[i].Rubble =  Resources.Load<GameObject>(string.Format("Rubble/Debris_{0}", i + 1));
                FastPool pool = FastPoolManager.CreatePool(_houseRubbles[i].Rubble);
                pool.ParentOnCache = true;
            }
            _piggyRubbleLevels = new GameObject[_piggyLevelCount];
            for (int i = 0; i < _piggyLevelCount; i++)
            {
                _piggyRubbleLevels[i] = Resources.Load<GameObject>(string.Format("W01_D04_T4_LV0{0}_Broken", i + 1));
                FastPool pool = FastPoolManager.CreatePool(_piggyRubbleLevels[i]);
                pool.ParentOnCache = true;
            }
        }
        
        /// <summary>
        /// Null data gives an already rejected promise. Otherwise the skin is applied before the
        /// result resolves, so callers never see an unthemed house or dependency.
        /// </summary>
        public IPromise<ILoadedBuilding> GetBuilding(BuildingData buildingData)
        {
            Promise<ILoadedBuilding> resultPromise = new Promise<ILoadedBuilding>();

            if (buildingData == null)
            {
                resultPromise.RejectWithGenericException("Got null BuildingData");
                
                return resultPromise;
            }
            
            // No levels and buildings start at 1
            const int arbitraryLevelLimit = 1;
            IPromise<ILoadedBuilding> buildingPromise = _buildingLoader.LoadBuilding(arbitraryLevelLimit, buildingData);
            
            buildingPromise.Then(loadedBuilding =>
            {
                OnBuildingLoaderCompletedLoading(buildingData, loadedBuilding);
                resultPromise.Resolve(loadedBuilding);
            });

            // If load process fails, reject the result
            buildingPromise.Catch(exception =>
            {
                JellyLogger.Log("Failed to load building: " + exception.Message, LogLevelType.Exception);
                resultPromise.Reject(exception);
            });
            
            return resultPromise;
        }

        /// <summary>
        /// An inactive instance of the landmark, from the landmark bundles.
        /// </summary>
        public IPromise<ILoadedBuilding> GetLandmark(int landmarkId)
        {
            return LandmarkProvider.GetAsset(landmarkId);
        }

        /// <summary>
        /// The input is cloned, so it is never changed. For example, level 3 gives a clone at level
        /// 4, and when the loader reports Never for that level the out value is null and the result
        /// is false.
        /// </summary>
        public bool TryGetNextLevelData(BuildingData buildingData, out BuildingData nextBuildingData)
        {
            nextBuildingData = buildingData.Clone();
            nextBuildingData.Level++;

            if (!WillProvideBuilding(nextBuildingData))
            {
                nextBuildingData = null;
                return false;
            }
            
            return true;
        }
        
        public BuildingAvailabilityType GetBuildingAvailability(BuildingData buildingData)
        {
            // No levels and buildings start at 1
            const int arbitraryLevelLimit = 1;
            var availability = _buildingLoader.GetBuildingAvailability(arbitraryLevelLimit, buildingData);
            return availability;
        }

        /// <summary>
        /// A null collection resolves at once. With look-ahead, each entry is widened to its next
        /// levels before preloading and waiting. The promise is settled by the coroutine on the
        /// helper GameObject.
        /// </summary>
        public IPromise WaitForBuildingImmediateAvailability(IEnumerable<BuildingData> buildingDataCollection, float timeoutDuration, int levelLookAhead = 0)
        {
            Promise promise = new Promise();

            if (buildingDataCollection == null)
            {
                promise.Resolve();

                return promise;
            }

            const int arbatraryLevelLimit = 1;

            IEnumerable<BuildingData> requestedBuildingDatas;
            // Example: a building at level 2 with a look-ahead of 2 asks for levels 2, 3 and 4,
            // stopping early at the first level the loader will never provide.
            if (levelLookAhead <= 0)
            {
                requestedBuildingDatas = buildingDataCollection;
            }
            else
            {
                requestedBuildingDatas = GetLookAheadBuildingDataCollection(buildingDataCollection, levelLookAhead);
            }

            foreach (BuildingData buildingData in requestedBuildingDatas)
            {
                _buildingLoader.PreloadBuilding(arbatraryLevelLimit, buildingData);
            }
            
            JBMonoHelper.HelperGameObject.StartCoroutine(WaitForBuildingImmediateAvailabilityCoroutine(promise, requestedBuildingDatas, timeoutDuration));
            
            return promise;
        }
        
        /// <summary>
        /// Promise.All resolves only once every preload has resolved. A failed preload leaves the
        /// coroutine's flag unset, so it shows up as the timeout rejection.
        /// </summary>
        private IPromise RequestAvailabilityOfAllBuildings(IEnumerable<BuildingData> buildingDataCollection)
        {
            // No levels, buildings start at 1
            const int arbitraryLevelValue = 1;
            
            List<IPromise> list = new List<IPromise>();
            foreach(BuildingData buildingData in buildingDataCollection)
            {
                IPromise preloadPromise = _buildingLoader.PreloadBuilding(arbitraryLevelValue, buildingData);
                list.Add(preloadPromise);
            }

            IPromise promise = Promise.All(list);
            
            return promise;
        }

        private IEnumerable<BuildingData> GetLookAheadBuildingDataCollection(IEnumerable<BuildingData> buildingDataCollection, int levelLookAhead)
        {
            List<BuildingData> buildingDataWithLookAhead = new List<BuildingData>();
            foreach (BuildingData buildingData in buildingDataCollection)
            {
                IEnumerable<BuildingData> tempBuildingDataCollection = GetLookAheadBuildingDataCollection(buildingData, levelLookAhead);
                buildingDataWithLookAhead.AddRange(tempBuildingDataCollection);
            }

            return buildingDataWithLookAhead;
        }
        
        /// <summary>
        /// The given level always comes first, and the next levels follow in order.
        /// </summary>
        private IEnumerable<BuildingData> GetLookAheadBuildingDataCollection(BuildingData buildingData, int levelLookAhead)
        {
            List<BuildingData> buildingDataWithLookAhead = new List<BuildingData>();
            buildingDataWithLookAhead.Add(buildingData);

            BuildingData tempBuildingData = buildingData;
            for (int i = 1; i <= levelLookAhead; i++)
            {
                // The out variable is also the input of the next step, so each pass builds on the
                // level just added.
                bool didGetNextLevelData = TryGetNextLevelData(tempBuildingData, out tempBuildingData);
                
                if (!didGetNextLevelData)
                {
                    break;
                }
                
                buildingDataWithLookAhead.Add(tempBuildingData);
            }
            
            return buildingDataWithLookAhead;
        }

        /// <summary>
        /// Any status other than Available makes the whole check false, and the loop stops at the
        /// first such building.
        /// </summary>
        private bool AreAllBuildingsAvailableImmediately(IEnumerable<BuildingData> buildingDataCollection)
        {
            foreach (BuildingData buildingData in buildingDataCollection)
            {
                var immediateAvailability = GetBuildingAvailability(buildingData);
                bool wouldHaveForSaleSign = immediateAvailability != BuildingAvailabilityType.Available;
                
                if (wouldHaveForSaleSign)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// The coroutine polls once per frame. The timeout is measured in real UTC seconds from
        /// when the coroutine starts and is checked only after a yield. With a timeout of 5
        /// seconds, it rejects on the first frame at least 5 seconds in, unless the preloads
        /// finished first.
        /// </summary>
        private IEnumerator WaitForBuildingImmediateAvailabilityCoroutine(Promise promiseToResolve, IEnumerable<BuildingData> buildingDataCollection, float timeoutDuration)
        {
            bool didCompleteFetching = false;

            IPromise availabilityPromise = RequestAvailabilityOfAllBuildings(buildingDataCollection);
            availabilityPromise.Then(() =>
            {
                didCompleteFetching = true;
            });

            DateTime startTime = DateTime.UtcNow;
            
            while (!didCompleteFetching)
            {
                yield return null;

                bool didTimeout = (DateTime.UtcNow - startTime).TotalSeconds >= timeoutDuration;
                if (didTimeout)
                {
                    string errorMessage = "Building wait timed out";
                    promiseToResolve.RejectWithGenericException(errorMessage);
                    yield break;
                }
            }
                
            // Finishing the preloads does not by itself prove the buildings are Available, so each
            // one is checked again before resolving.
            bool allBuildingsAreAvailableImmediately = AreAllBuildingsAvailableImmediately(buildingDataCollection);
            if (!allBuildingsAreAvailableImmediately)
            {
                promiseToResolve.RejectWithGenericException("Wait for buildings finished, but there are still buildings that wont load immediately");
                yield break;
            }
                
            promiseToResolve.Resolve();
        }
        
        /// <summary>
        /// The two checks are independent, so a type that counts as both house and dependency gets
        /// both skins, the dependency materials last.
        /// </summary>
        private void OnBuildingLoaderCompletedLoading(BuildingData buildingData, ILoadedBuilding loadedBuilding)
        {
            if (BuildingUtils.IsHouse(buildingData.Type))
            {
                ThemeUtils.ChangeBoardSkin(loadedBuilding.GameObject, _currentBoardSkin);
            }

            if (BuildingUtils.IsDependency(buildingData.Type))
            {
                ThemeUtils.ChangeDependencySkin(loadedBuilding.GameObject, _fixedMaterialsData);
            }
        }
        #endregion

        #region Rubble
        /// <summary>
        /// A piggy bank at level 0 has no rubble and gets null. Higher levels are clamped to the
        /// last prefab: with 5 levels, level 7 uses index 4. Every other type gets one of the three
        /// house debris pieces, picked at random (Random.Range excludes the top value). The index
        /// is stored in Id so that ReturnRubble can find the right pool.
        /// </summary>
        public PoolableRubbleModel GetRubble(BuildingData buildingData)
        {
            PoolableRubbleModel model = new PoolableRubbleModel();
            if (buildingData.Type == BuildingType.PiggyBank)
            {
                if (buildingData.Level == 0)
                {
                    return null;
                }

                int levelIndex = Mathf.Min(buildingData.Level - 1, _piggyRubbleLevels.Length - 1);
                model.Rubble = FastPoolManager.GetPool(_piggyRubbleLevels[levelIndex]).FastInstantiate();
                
                return model;
            }
            
            //If is house, use random rubble
            int index = Random.Range(0, HOUSE_RUBBLE_COUNT);
            model.Rubble = FastPoolManager.GetPool(_houseRubbles[index].Rubble).FastInstantiate();
            model.Id = index;
            ThemeUtils.ChangeBoardSkin(model.Rubble, _currentBoardSkin);
            return model;
        }

        public BuildingOffsetData GetForSaleSignOffset()
        {
            if (_forSaleSignOffsetData == null)
            {
                CacheForSaleSignOffset();
            }

            return _forSaleSignOffsetData;
        }

        public void CacheForSaleSignOffset()
        {
            _forSaleSignOffsetData = OffsetGeneratingLoadedBuilding.GenerateBuildingOffset(_forSaleSign);
        }

        /// <summary>
        /// With null building data the instance is destroyed instead of pooled. The piggy bank pool
        /// is found again from the level, so the data must have the same level it had in GetRubble.
        /// House rubble has its skin removed before it goes back to the pool named by its Id.
        /// </summary>
        public void ReturnRubble(BuildingData buildingData, PoolableRubbleModel rubbleInstance)
        {
            if (buildingData == null)
            {
                if (rubbleInstance != null)
                {
                    Object.Destroy(rubbleInstance.Rubble);
                }

                return;
            }

            if (buildingData.Type == BuildingType.PiggyBank)
            {
                int levelIndex = Mathf.Min(buildingData.Level - 1, _piggyRubbleLevels.Length - 1);
                FastPoolManager.GetPool(_piggyRubbleLevels[levelIndex]).FastDestroy(rubbleInstance.Rubble);
            }
            else
            {
                ThemeUtils.CleanBoardSkin(rubbleInstance.Rubble);
                FastPoolManager.GetPool(_houseRubbles[rubbleInstance.Id].Rubble).FastDestroy(rubbleInstance.Rubble);
            }
        }
        #endregion

        #endregion
        
        #region Protected

        /// <summary>
        /// worldId is one-based here: world 1 reads list index 0, and the skin variation indexes
        /// into that world's list.
        /// </summary>
        private BuildingConfigurationData GetBuildingConfiguration(int worldId, byte skinVariation)
        {
            List<BuildingConfigurationData> buildingConfigurationDataCollection = _mainConfiguration.BuildingConfiguration[worldId - 1];
            BuildingConfigurationData buildingConfigurationData = buildingConfigurationDataCollection[skinVariation];
            return buildingConfigurationData;
        }

        #endregion

        #region Private

        /// <summary>
        /// Only Never counts as not provided; a building that is merely not loaded yet still
        /// counts.
        /// </summary>
        private bool WillProvideBuilding(BuildingData buildingData)
        {
            return _buildingLoader.GetBuildingAvailability(1, buildingData) != BuildingAvailabilityType.Never;
        }
        #endregion
    }
}
