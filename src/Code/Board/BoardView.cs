/*
 * Scene container for the board's path tiles and building tiles, which the builder adds by index,
 * plus per-type animation objects on the GO and piggy bank tiles. Between Start and OnDestroy it
 * listens to ApplyNewThemeSignal; when that signal's promise resolves, it stores the skin and
 * reskins every path and building tile. PositionAndSkinBoard measures bounds over the tile
 * positions and applies the stored skin to path tiles, and SkinBuildingTiles does the same for
 * building tiles.
 */
using System.Collections.Generic;
using BoardKings.Building;
using BoardKings.Path;
using BoardKings.Themes.Data;
using BoardKings.Themes.Signals;
using RSG;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace BoardKings.Board
{
    // The board in the scene: it holds the path tiles and building tiles that the board builder creates.
    public class BoardView : View
    {
        public GameObject TilePrefab;
        public GameObject BuildingTilePrefab;
        public GameObject GoTileAnimationsPrefab;
        public GameObject PiggybankTileAnimationsPrefab;

        /// <summary>
        /// Ordered by insertion index, not by scene position.
        /// </summary>
        public readonly List<PathTileView> Tiles = new List<PathTileView>();
        public readonly List<BuildingTileView> BuildingTiles = new List<BuildingTileView>();

        [Inject]
        public ApplyNewThemeSignal ApplyNewThemeSignal { get; set; }

        private readonly Dictionary<BuildingType, GameObject> _tileAnimations = new Dictionary<BuildingType, GameObject>();
        /// <summary>
        /// Null until the first theme promise resolves.
        /// </summary>
        private IBoardSkinData _boardSkin;

        protected override void Start()
        {
            base.Start();
            // Listens only when the signal was injected; OnDestroy checks the same way before
            // removing.
            if (ApplyNewThemeSignal != null)
            {
                ApplyNewThemeSignal.AddListener(OnNewTheme);
            }
        }

        protected override void OnDestroy()
        {
            if (ApplyNewThemeSignal != null)
            {
                ApplyNewThemeSignal.RemoveListener(OnNewTheme);
            }

            base.OnDestroy();
        }

        public void AddPathTile(PathTileView pathTileView, byte index, Vector3 position)
        {
            Place(pathTileView.transform, position);
            // The index is clamped to the list's end. For example, index 5 in a list of 2 lands at
            // position 2. A middle insert shifts later tiles, so the list position matches the
            // index only when tiles arrive in order.
            Tiles.Insert(Mathf.Min(index, Tiles.Count), pathTileView);
        }

        public void AddBuildingTile(BuildingTileView buildingTileView, byte index, Vector3 position)
        {
            Place(buildingTileView.transform, position);
            BuildingTiles.Insert(Mathf.Min(index, BuildingTiles.Count), buildingTileView);
        }

        public void SkinBuildingTiles()
        {
            foreach (BuildingTileView buildingTile in BuildingTiles)
            {
                buildingTile.ChangeBoardSkin(_boardSkin);
            }
        }

        // the bounds of the board's tiles and where the board stands; the path tiles take the board's skin
        public void PositionAndSkinBoard(byte level, out Bounds modelBounds, out Vector3 worldPosition)
        {
            // The bounds start at the board's own position, which always lies inside them. For
            // example, with the board at the origin and tiles at (2,0,2) and (-4,0,6), min is
            // (-4,0,0), max is (2,0,6), the center is (-1,0,3) and the size is (6,0,6).
            Vector3 min = transform.position;
            Vector3 max = transform.position;
            foreach (PathTileView tile in Tiles)
            {
                min = Vector3.Min(min, tile.transform.position);
                max = Vector3.Max(max, tile.transform.position);
                // Path tiles are skinned only once a theme has arrived; building tiles take theirs
                // through SkinBuildingTiles.
                if (_boardSkin != null)
                {
                    tile.ChangeBoardSkin(_boardSkin);
                }
            }

            foreach (BuildingTileView buildingTile in BuildingTiles)
            {
                min = Vector3.Min(min, buildingTile.transform.position);
                max = Vector3.Max(max, buildingTile.transform.position);
            }

            modelBounds = new Bounds((min + max) * 0.5f, max - min);
            worldPosition = transform.position;
        }

        // the GO tile (town hall) and the piggy bank's tile each carry their animations
        public void ResetTileAnimations(int tileIndex, BuildingType buildingType)
        {
            GameObject animations;
            // Removes the previous animation object of the same type, so each type keeps at most
            // one.
            if (_tileAnimations.TryGetValue(buildingType, out animations) && animations != null)
            {
                Destroy(animations);
            }

            // Every type other than PiggyBank gets the GO prefab.
            GameObject prefab = buildingType == BuildingType.PiggyBank ? PiggybankTileAnimationsPrefab : GoTileAnimationsPrefab;
            // A missing prefab or an index outside the tile list drops the entry and leaves no
            // animation.
            if (prefab == null || tileIndex < 0 || tileIndex >= Tiles.Count)
            {
                _tileAnimations.Remove(buildingType);
                return;
            }

            Transform tile = Tiles[tileIndex].transform;
            // Parented to the tile, so the animation moves with it.
            _tileAnimations[buildingType] = Instantiate(prefab, tile.position, tile.rotation, tile);
        }

        private void Place(Transform tile, Vector3 position)
        {
            // Parenting first keeps local values; setting the world position afterwards places the
            // tile exactly at the given point.
            tile.SetParent(transform, false);
            tile.position = position;
        }

        private void OnNewTheme(IPromise<IBoardSkinData> skinPromise)
        {
            // The skin is applied whenever the promise resolves. Tiles added later get it through
            // PositionAndSkinBoard or SkinBuildingTiles.
            skinPromise.Then(skin =>
            {
                _boardSkin = skin;
                foreach (PathTileView tile in Tiles)
                {
                    tile.ChangeBoardSkin(_boardSkin);
                }
                SkinBuildingTiles();
            });
        }
    }
}
