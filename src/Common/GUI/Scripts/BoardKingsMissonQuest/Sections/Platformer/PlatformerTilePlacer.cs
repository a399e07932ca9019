/*
 * Keeps a sliding window of pooled tile sprites, one unit apart along local x, and adds and drops
 * tiles at both ends as the camera moves, attaching reward pickups to tiles. SetUpDefinition must
 * run before Initialize. Initialize stores the reward resolver, builds a pool for each usable
 * reward type, creates the tile pool and lays out the first tiles around the current position.
 * After that, each OnCameraMoved call changes at most one tile at each edge. Tiles join the linked
 * list only at its ends, with index plus or minus one, so First and Last are always the lowest and
 * highest tiles in the window. ConsumeTilePrize plays a pickup's consume and hands it back to its
 * pool after fixed delays.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BoardKings.MissonQuest;
using MideRel.Extensions;
using UnityEngine;

namespace BoardKings.Platformer
{
    public class PlatformerTilePlacer : MonoBehaviour, IPlatformerMoveable
    {
        /// <summary>
        /// Both delays are used by ConsumeTilePrizeRoutine: first before the consume plays, then
        /// before the pickup goes back to its pool.
        /// </summary>
        private static readonly WaitForSeconds WaitToCleanPickUp = new WaitForSeconds(1f);
        private static readonly WaitForSeconds WaitToConsume = new WaitForSeconds(0.25f);
        
        public const float TILE_WIDTH = 1;
        private const string TILE_NAME_FORMAT = "Tile {0}";

        /// <summary>
        /// Load distances are shorter than unload distances past each camera edge. The gap keeps a
        /// tile near an edge from being added and removed on alternate moves.
        /// </summary>
        private const float FORWARD_TILE_LOAD = 3;
        private const float FORWARD_TILE_UNLOAD = 10;

        private const float BACKWARD_TILE_LOAD = 1;
        private const float BACKWARD_TILE_UNLOAD = 3;
        
        /// <summary>
        /// PlaceFirstTiles uses this both for how far behind the current tile to start and as an
        /// extra forward margin.
        /// </summary>
        private const int TILES_IN_SCREEN = 5;

        [SerializeField]
        private Transform _root;

        private TileReward[] _rewardDefinitions;

        private SpriteRenderer _tilePrefab;

        private float _camSize;
        /// <summary>
        /// Compared against integer tile indices to stop loading at the last tile.
        /// </summary>
        private float _numberOfTiles;

        private FastPool _tilePool;
        private IMissionTileRewardResolver _tileRewardResolver;

        private LinkedList<TileEntry> _tileLinkedList = new LinkedList<TileEntry>();
        private Dictionary<MissionRewardType, TileReward> _rewardDictionary = new Dictionary<MissionRewardType, TileReward>();

        
        
        /// <summary>
        /// Only the first entry in the window with this index that still holds a reward is
        /// consumed. If the tile isn't loaded, nothing happens.
        /// </summary>
        public void ConsumeTilePrize(int tileIndex, MissionRewardType rewardType, long amount) {
            foreach (var tileEntry in _tileLinkedList) {
                if (tileEntry.Index != tileIndex || tileEntry.TileReward == null) {
                    continue;
                }
                
                // The pool and pickup are passed in now because the routine clears the entry's
                // fields before it returns the pickup to the pool.
                StartCoroutine(ConsumeTilePrizeRoutine(tileEntry, tileEntry.TileReward.ResourcePool, tileEntry.RewardPickUp));

                return;
            }
        }

        private IEnumerator ConsumeTilePrizeRoutine(TileEntry tileEntry, FastPool pool, PlatformerPickUp pickUp) {
            yield return WaitToConsume;
            tileEntry.RewardPickUp.Consume();
            
            // Clearing the fields means RemoveTileObject won't return this pickup again if the
            // tile unloads during the cleanup wait. It also means ConsumeTilePrize can't match the
            // tile a second time.
            tileEntry.TileReward = null;
            tileEntry.RewardPickUp = null;

            yield return WaitToCleanPickUp;
            
            pool.FastDestroy(pickUp);
        }
        
        /// <summary>
        /// Builds one TileReward wrapper per definition, in the same order; their pools are filled
        /// later in InitializeTileRewards.
        /// </summary>
        public void SetUpDefinition(PlatformerWorldTileDefinition tileDefinition)
        {
            _tilePrefab = tileDefinition.TilePrefab;
            _rewardDefinitions = new TileReward[tileDefinition.RewardDefinitions.Length];
            for (var i = 0; i < _rewardDefinitions.Length; i++)
            {
                _rewardDefinitions[i] = new TileReward()
                {
                    RewardDefinition = tileDefinition.RewardDefinitions[i],
                };
            }
        }
        
        /// <summary>
        /// The order matters: the resolver and reward pools must exist before PlaceFirstTiles tries
        /// to attach pickups.
        /// </summary>
        public void Initialize(IPlatformerViewModel viewModel, PlatformerCamera cam, IMissionTileRewardResolver tileRewardResolver)
        {
            _camSize = cam.Size;
            _numberOfTiles = viewModel.AmountOfTiles;
            
            InitializeTileRewards(tileRewardResolver);
            InitializeTilePool();
            PlaceFirstTiles(viewModel, cam);
        }

        private void InitializeTileRewards(IMissionTileRewardResolver tileRewardResolver)
        {
            _tileRewardResolver = tileRewardResolver;
            for (int i = 0; i < _rewardDefinitions.Length; i++)
            {
                var rewardEntry = _rewardDefinitions[i];
                
                // Entries with no type or no prefab get no pool and never enter the dictionary, so
                // tiles with those rewards show no pickup.
                if (rewardEntry.RewardDefinition.RewardType == MissionRewardType.None ||
                    rewardEntry.RewardDefinition.PickUpPrefab == null)
                {
                    continue;
                }
                
                var pool = FastPoolManager.GetPool(rewardEntry.RewardDefinition.PickUpPrefab, true);
                pool.NotificationType = PoolItemNotificationType.None;
                pool.ParentOnCache = true;
                    
                rewardEntry.ResourcePool = pool;
                    
                // When reward types repeat, the first usable definition wins.
                if (!_rewardDictionary.ContainsKey(rewardEntry.RewardDefinition.RewardType))
                {
                    _rewardDictionary.Add(rewardEntry.RewardDefinition.RewardType, rewardEntry);
                }
                
            }
        }
        
        private void InitializeTilePool()
        {
            _tilePool = FastPoolManager.GetPool(_tilePrefab.gameObject, true);
            _tilePool.NotificationType = PoolItemNotificationType.None;
            _tilePool.ParentOnCache = false;
        }
        
        private void PlaceFirstTiles(IPlatformerViewModel viewModel, PlatformerCamera cam)
        {
            // Example: current tile 12, camera virtual position 10 and size 2.9. The loop starts
            // at index 7 and runs while i < 17.9, so it places tiles 7 to 17, capped by
            // AmountOfTiles. Index i sits at x = i.
            for (var i = Mathf.Max(viewModel.CurrentTilePosition - TILES_IN_SCREEN, 0);
                i < viewModel.AmountOfTiles && i * TILE_WIDTH < cam.VirtualPosition + cam.Size + TILES_IN_SCREEN;
                i++)
            {
                var xPos = TILE_WIDTH * i;
                var tileObject = GetTileObject(xPos, i);

                var tileEntry = new TileEntry()
                {
                    Tile = tileObject.transform,
                    Index = i
                };
                PopulateTilePrize(tileEntry);

                _tileLinkedList.AddLast(tileEntry);
            }
        }

        public void OnCameraMoved(float xMovement, PlatformerCamera camera)
        {
            if (_tileLinkedList.IsNullOrEmpty())
            {
                return;
            }

            // The forward step may remove the last tile, so the list is checked again before the
            // back step reads First.
            OnCameraMovedForwardEdge(xMovement, camera);
            if (_tileLinkedList.IsNullOrEmpty())
            {
                return;
            }
            OnCameraMovedBackEdge(xMovement, camera);

        }
        
        private void OnCameraMovedForwardEdge(float xMovement, PlatformerCamera camera)
        {
            // Loading stops once the last tile is the final one, at index _numberOfTiles - 1.
            var tilesCondition = _tileLinkedList.Last.Value.Index < _numberOfTiles - 1;
            var positionCondition = _tileLinkedList.Last.Value.Tile.localPosition.x <
                                    camera.VirtualPosition + _camSize + FORWARD_TILE_LOAD;

            // Example: with camera position 10 and size 2.9, a last tile at x 15 gets a next tile,
            // since 15 < 15.9. A last tile beyond x 22.9 is removed instead. Only one tile changes
            // per call, so a fast camera needs several calls to catch up.
            if (tilesCondition && positionCondition)
            {
                var index = _tileLinkedList.Last.Value.Index + 1;
                var xPos = _tileLinkedList.Last.Value.Tile.localPosition.x +  TILE_WIDTH;
                var tileObject = GetTileObject(xPos, index);

                var tileEntry = new TileEntry
                {
                    Tile = tileObject.transform,
                    Index = index
                };
                PopulateTilePrize(tileEntry);

                _tileLinkedList.AddLast(tileEntry);
            }

            else if (_tileLinkedList.Last.Value.Tile.localPosition.x >
                     camera.VirtualPosition + _camSize + FORWARD_TILE_UNLOAD)
            {
                RemoveTileObject(_tileLinkedList.Last.Value);
                _tileLinkedList.RemoveLast();
            }
        }

        private void OnCameraMovedBackEdge(float xMovement, PlatformerCamera camera)
        {
            // Example: with camera position 10 and size 2.9, a first tile above x 6.1 gets a
            // previous tile. A first tile below x 4.1 is removed. Index 0 is never preceded.
            var tilesCondition = _tileLinkedList.First.Value.Index > 0;
            var positionCondition = _tileLinkedList.First.Value.Tile.localPosition.x >
                                    camera.VirtualPosition - _camSize - BACKWARD_TILE_LOAD;

            if (tilesCondition && positionCondition)
            {
                var index = _tileLinkedList.First.Value.Index - 1;
                var xPos = _tileLinkedList.First.Value.Tile.localPosition.x - TILE_WIDTH;
                var tileObject = GetTileObject(xPos, index);

                var tileEntry = new TileEntry()
                {
                    Tile = tileObject.transform,
                    Index = index
                };
                PopulateTilePrize(tileEntry);

                _tileLinkedList.AddFirst(tileEntry);
            }
            else if (_tileLinkedList.First.Value.Tile.localPosition.x <
                     camera.VirtualPosition - _camSize - BACKWARD_TILE_UNLOAD)
            {
                RemoveTileObject(_tileLinkedList.First.Value);
                _tileLinkedList.RemoveFirst();
            }
        }

        /// <summary>
        /// The pooled instance is parented under _root; the local x places it and the name carries
        /// the index.
        /// </summary>
        private GameObject GetTileObject(float xPos, int index)
        {
            var tileObject = _tilePool.FastInstantiate(_root);
            tileObject.transform.localPosition = new Vector3(xPos, 0, 0);
            tileObject.name = string.Format(TILE_NAME_FORMAT, index);

            return tileObject;
        }

        /// <summary>
        /// The pickup is returned only if it is still attached; consumed pickups were already
        /// cleared from the entry.
        /// </summary>
        private void RemoveTileObject(TileEntry tileEntry)
        {
            _tilePool.FastDestroy(tileEntry.Tile.gameObject);
            if (tileEntry.RewardPickUp != null)
            {
                tileEntry.TileReward.ResourcePool.FastDestroy(tileEntry.RewardPickUp.gameObject);   
            }
        }

        private void PopulateTilePrize(TileEntry tileEntry)
        {
            if (_tileRewardResolver == null)
            {
                return;
            }

            // The resolver is asked for Index - 1, so tile 0 maps to location -1 and tile 5 maps
            // to location 4.
            var missionReward = _tileRewardResolver.GetMissionRewardForLocation(tileEntry.Index - 1);

            // Reward types with no pool in the dictionary leave the tile without a pickup.
            if (_rewardDictionary.TryGetValue(missionReward, out var rewardResource))
            {

                var pickUpObject = rewardResource.ResourcePool.FastInstantiate<PlatformerPickUp>(tileEntry.Tile);
                // The pickup sits at the tile's origin with local z 1.
                pickUpObject.transform.localPosition = new Vector3(0, 0, 1);

                tileEntry.RewardPickUp = pickUpObject;
                tileEntry.TileReward = rewardResource;
            }
        }

        /// <summary>
        /// Pairs a configured prize with the pool built for its pickup prefab. The pool is hidden
        /// in the inspector and filled at runtime.
        /// </summary>
        [Serializable]
        private class TileReward
        {
            public PlatformerWorldTileDefinition.TilePrize RewardDefinition;
            [HideInInspector]
            public FastPool ResourcePool;
        }


        /// <summary>
        /// Runtime state for one loaded tile. RewardPickUp and TileReward are set together in
        /// PopulateTilePrize and cleared together on consume.
        /// </summary>
        private class TileEntry
        {
            public Transform Tile;
            public int Index;
            public PlatformerPickUp RewardPickUp;
            public TileReward TileReward;
        }
    }
}
