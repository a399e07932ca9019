/*
 * Builds and edits the tile ring of a layout in the tool. The Tiles list is the working view of
 * the container's children: Refresh rebuilds it from the child order and reassigns each tile's Id.
 * Most editing methods call Refresh or SetIds when they change the children. Tiles are created
 * from BaseTileFab in one of three ways: singly, from existing definition tiles, or in square or
 * circular arrangements. Each new tile gets a ToolDefinitionTile component, its model, materials
 * from the current theme, and a HelperRedirectFocus on its model. Other methods bulk-apply tile
 * types, at-risk and progress states, UV flips, direction flips, snapping between neighbouring
 * tiles, and vertex colours.
 */
using BoardKings.Layouts.Definitions;
using BoardKings.Layouts.Theme;
using BoardKings.Path.Data;
using System.Collections.Generic;
using UnityEngine;

namespace BoardKings.Layouts.Tool {

    public class ToolTiles : BaseTiles {

        /// <summary>
        /// Upper bound of the position-based brightness shift that SetPartyColors adds to the red
        /// and green channels.
        /// </summary>
        private const float MAX_COLOR_OFFSET = 0.06f;
        private const float HALF = 0.5f;

        public IToolThemeHolder ThemeProvider;
        public List<ToolDefinitionTile> Tiles;
        public GameObject BaseTileFab;
        public string LayoutName = "Layout_00";
        public TileType TypeForAll;
        public TileActiveProgressType ActiveProgressType;
        public TileAtRiskStateType AtRiskState;
        public float SnapMargin;
        public string LastModelName;
        public bool drawGizmos;
        public DistrictsColorsTool Colors;
        public string modelNameForCircle = string.Empty;
        public float progressValue;

        public void UpdateMaterials() {
            this.InitMaterials(GetThemeData().Tile);
        }

        /// <summary>
        /// The theme provider is looked up in the parents once and then cached in the public field.
        /// </summary>
        private ThemeLayoutData GetThemeData() {
            if (ThemeProvider == null) ThemeProvider = GetComponentInParent<IToolThemeHolder>();
            return ThemeProvider.ThemeHolder.GetCurrentTheme().ThemeLayoutData;
        }

        public void InitMaterials(ThemeTileData themeData) {
            PrepareThemedMaterials(themeData);
        }

        public void GetDirections() {
            foreach (var item in Tiles) {
                if (item != null) {
                    item.Direction = item.Controller.Body.Direction.rotation;
                }
            }
        }

        public void AddNewTile() {
            AddTile(0, Vector3.zero, Quaternion.identity);

            Refresh();
            SetIds();
        }

        /// <summary>
        /// Ids come from the child index, not the list position, so a non-tile child between tiles
        /// leaves a gap in the Id sequence. Every tile found is also pointed back at this manager.
        /// </summary>
        public void Refresh() {
            Tiles.Clear();
            for (int i = 0; i < transform.childCount; i++) {
                var tempTile = transform.GetChild(i).GetComponent<ToolDefinitionTile>();
                if (tempTile != null) {
                    tempTile.TilesManager = this;
                    Tiles.Add(tempTile);
                    tempTile.Id = i;
                }
            }
        }

        /// <summary>
        /// The id argument is not read. The tile is placed as the last child, and callers must
        /// Refresh to give it an Id.
        /// </summary>
        private void AddTile(int id, Vector3 position, Quaternion rotation) {
            var newGameTile = Instantiate(BaseTileFab, position, rotation);
            newGameTile.transform.parent = transform;

            var newTile = newGameTile.AddComponent<ToolDefinitionTile>();
            newTile.TilesManager = this;
            newTile.Controller = newTile.GetComponent<TileController>();

            var modelName = LastModelName;
            // When no model has been picked yet, the first model in the configured tile list is
            // used.
            if (modelName == string.Empty) {
                modelName = ConfigData.Data.Models.Tiles[0].name;
            }

            newTile.ModelName = modelName;

            newTile.Controller.SetModel(modelName);

            // Materials are prepared from the current theme before the type is set, so the default
            // tile materials match that theme.
            UpdateMaterials();
            newTile.Controller.SetTileType(TileType.Regular, GetDefaultTileMaterials(), false, modelName);
            var skl = newTile.Controller.Body.Model.AddComponent<HelperRedirectFocus>();
            skl.Tile = newTile;
            Tiles.Add(newTile);
        }

        public void Clear() {
            LayoutToolHelper.ClearChildren(transform);
            Tiles.Clear();
        }

        public void SetTypeToAll(TileType type) {
            foreach (var item in Tiles) {
                SetTileType(item, type);
            }
        }

        public void ChangeModel(ToolDefinitionTile tile, string modelName) {
            tile.ChangeModel(modelName, this.GetMaterialByState(tile), tile);
        }

        public void SetAtRiskTypeToAll(TileAtRiskStateType type) {
            foreach (var item in Tiles) {
                item.Controller.Body.SetAtRiskState(type);
            }
        }

        public void SetProgressSideToAll(TileActiveProgressType type) {
            foreach (var item in Tiles) {
                item.ActiveProgress = type;
                item.Controller.SetActiveProgressType(type);
            }
        }

        public void SetIds() {
            Refresh();
        }

        public void UpdateModels() {
            foreach (var item in Tiles) {
                item.Controller.SetModel(item.GetComponent<ToolDefinitionTile>().ModelName);
            }
        }

        /// <summary>
        /// Snaps frontCount - 1 tiles after id, each to the one before it, and wraps indices with
        /// Mathf.Repeat. For example, with 10 tiles, id 8 and frontCount 4, it snaps tile 9 to 8,
        /// tile 0 to 9, and tile 1 to 0.
        /// </summary>
        public void SnapSequently(int id, int frontCount) {
            for (int i = id + 1; i < id + frontCount; i++) {
                AllignToPreviusTile(Tiles[(int)Mathf.Repeat(i, Tiles.Count)], Tiles[(int)Mathf.Repeat(i - 1, Tiles.Count)], false);
            }
        }

        /// <summary>
        /// Returns the item with the lowest dot between the direction from it to director and the
        /// director's forward axis. Only values below 1 count, so the result is null for an empty
        /// list.
        /// </summary>
        Transform GetMinDot(List<Transform> items, Transform director) {
            Transform minResult = null;
            float minResultValue = 1f;
            float result = 0;
            foreach (var item in items) {
                result = Vector3.Dot((director.position - item.position).normalized, director.forward);
                if (result < minResultValue) {
                    minResultValue = result;
                    minResult = item;
                }
            }

            return minResult;
        }

        /// <summary>
        /// Starts from 0, so only items with a positive dot can win. If every item is at or behind
        /// the director's facing, the result is null.
        /// </summary>
        Transform GetMaxDot(List<Transform> items, Transform director) {
            Transform maxResult = null;
            float maxResultValue = 0;
            foreach (var item in items) {
                float result = Vector3.Dot((director.position - item.position).normalized, director.forward);
                if (result > maxResultValue) {
                    maxResultValue = result;
                    maxResult = item;
                }
            }

            return maxResult;
        }

        /// <summary>
        /// Snaps the tile's back helper onto the previous tile's front helper, with SnapMargin as
        /// the gap. It optionally first turns the tile's direction 180 degrees about its own up
        /// axis.
        /// </summary>
        public void AllignToPreviusTile(ToolDefinitionTile tile, ToolDefinitionTile snapTile, bool flipDirection) {
            var controller = tile.Controller;
            if (snapTile == null) return;

            if (flipDirection) {
                controller.Body.Direction.RotateAround(controller.Body.Direction.position, controller.Body.Direction.up, 180);
            }


            Transform snapTileFrontHelper = snapTile.Controller.Body.GetFrontHelper();
            Transform controllerBackHelper = tile.Controller.Body.GetBackHelper();

            LayoutToolHelper.SnapTransforms(controller.transform, snapTileFrontHelper, controllerBackHelper, SnapMargin);


            // Detaching and reattaching each tile in list order moves every tile to the end of the
            // child list in that order. Refresh then reassigns Ids from those positions.
            foreach (var item in Tiles) {
                item.transform.parent = null;
                item.transform.parent = transform;
            }
            Refresh();
        }

        public void AlignUvs() {
            foreach (var item in Tiles) {
                var controller = item.Controller;
                bool flip = false;
                // A negative dot means the tile's travel direction opposes its transform's
                // forward, so its UVs are flipped to match.
                float result = Vector3.Dot(controller.Body.Direction.forward, item.transform.forward);
                if (result < 0) {
                    flip = true;
                }

                controller.SetTileType(item.Type, this.GetMaterialByState(item), flip, item.ModelName);
                item.FlipUV = flip;
            }
        }

        public void FlipUvs() {
            foreach (var item in Tiles) {
                var controller = item.Controller;
                bool flip = !item.FlipUV;

                controller.SetTileType(item.Type, this.GetMaterialByState(item), flip, item.ModelName);
                item.FlipUV = flip;
            }
        }

        public void FlipProgressUvs(bool flip) {
            foreach (var item in Tiles) {
                // Each call toggles every tile's progress UV flip; the flip argument is not read.
                item.FlipUVProgress = item.FlipUVProgress ? false : true;

                item.Controller.SetProgressUv(item.FlipUVProgress, item.ModelName);
            }
        }

        /// <summary>
        /// Rebuilds the container from definition tiles, copying each one's position, rotation,
        /// type, flags, model, progress, step data and direction. The closing Refresh reassigns Ids
        /// from the child order, so a copied Id survives only if it matches that position. The
        /// returned list follows the input order.
        /// </summary>
        public List<ToolDefinitionTile> Init(DefinitionTile[] tiles, ThemeTileData themeData) {
            Clear();
            this.PrepareThemedMaterials(themeData);

            var startTiles = new List<ToolDefinitionTile>();
            foreach (var item in tiles) {
                var newGameTile = Instantiate(BaseTileFab, item.transform.position, item.transform.rotation);
                newGameTile.transform.parent = transform;
                var tileController = newGameTile.GetComponent<TileController>();
                var newTile = newGameTile.AddComponent<ToolDefinitionTile>();
                newTile.TilesManager = this;
                newTile.Controller = tileController;

                newTile.Id = item.Id;
                newTile.Type = item.Type;
                newTile.FlipUV = item.FlipUV;
                newTile.FlipUVProgress = item.FlipUVProgress;
                newTile.ModelName = item.ModelName;
                newTile.ActiveProgress = item.ActiveProgress;
                newTile.StepData = item.StepData;

                tileController.SetModel(item.ModelName);
                tileController.SetTileType(newTile.Type, this.GetMaterialByState(newTile), newTile.FlipUV, newTile.ModelName);

                tileController.Body.Direction.rotation = item.Direction;
                tileController.SetActiveProgressType(item.ActiveProgress);
                tileController.SetProgressUv(newTile.FlipUVProgress, newTile.ModelName);

                var skl = tileController.Body.Model.AddComponent<HelperRedirectFocus>();
                skl.Tile = newTile;
                startTiles.Add(newTile);
            }
            Refresh();

            return startTiles;
        }

        public void ResetBuildingsConnections() {
            foreach (var item in Tiles) {
                item.Building = null;
            }
        }

        /// <summary>
        /// Lays count / 4 tiles on each of four sides. Side j faces j * 90 - 90 degrees and is
        /// shifted back and sideways by half its length to centre the square. For example, count 10
        /// gives 2 tiles per side and 8 tiles in total. The first tile of each side uses the corner
        /// model and is turned to 180 + 90 * j degrees.
        /// </summary>
        public void InitTilesInRectangle(int count) {
            Clear();
            float offset = 1;
            int subCount = count / 4;
            float spaceBetweenCircles = 90;
            float halfOffsetHard = subCount / 2f;

            Vector3 tempRotation = Vector3.zero;
            for (int j = 0; j < 4; j++) {
                tempRotation = Vector3.up * ((j * spaceBetweenCircles) - 90.0f);

                for (int i = 0; i < subCount; i++) {
                    var newGameTile = Instantiate(BaseTileFab);
                    newGameTile.transform.parent = transform;

                    newGameTile.transform.rotation = Quaternion.Euler(tempRotation);
                    newGameTile.transform.position = (newGameTile.transform.forward * i * offset) - ((newGameTile.transform.right + newGameTile.transform.forward) * halfOffsetHard);

                    var newTile = newGameTile.AddComponent<ToolDefinitionTile>();
                    newTile.Controller = newTile.GetComponent<TileController>();

                    string model = ConfigData.Data.Models.Tiles[3].name;
                    if (i == 0) {
                        model = ConfigData.Data.Models.Tiles.Find(x => x.name == "Tile_Model_03_1").name;
                        newGameTile.transform.rotation = Quaternion.Euler(Vector3.up * (180 + 90 * j));

                    }
                    newTile.ModelName = model;
                    newTile.Controller.SetModel(model);
                    newTile.Controller.SetTileType(TileType.Regular, GetDefaultTileMaterials(), false, model);
                    var skl = newTile.Controller.Body.Model.AddComponent<HelperRedirectFocus>();
                    skl.Tile = newTile;
                }
            }

            Refresh();
            SetIds();
        }

        /// <summary>
        /// Spaces count tiles 360 / count degrees apart at the given radius, rotating Vector3.left
        /// for the position. For example, count 8 places tiles 45 degrees apart. A count of 0
        /// creates nothing.
        /// </summary>
        public void InitTilesInCircle(int count, float radius, string modelName) {
            Clear();
            float angle = 360f / count;

            for (int i = 0; i < count; i++) {
                var newGameTile = Instantiate(BaseTileFab);
                newGameTile.transform.parent = transform;

                newGameTile.transform.rotation = Quaternion.Euler(Vector3.up * i * angle);
                newGameTile.transform.position = Vector3.zero + (Quaternion.Euler(Vector3.up * i * angle) * Vector3.left) * radius;

                var newTile = newGameTile.AddComponent<ToolDefinitionTile>();
                newTile.Controller = newTile.GetComponent<TileController>();
                newTile.ModelName = modelName;
                newTile.Controller.SetModel(modelName);
                newTile.Controller.SetTileType(TileType.Regular, GetDefaultTileMaterials(), false, modelName);
                var skl = newTile.Controller.Body.Model.AddComponent<HelperRedirectFocus>();
                skl.Tile = newTile;
            }
        }

        public void SetTheme(ThemeTileData themeData) {
            Refresh();
            SetTheme(Tiles, themeData);
        }

        /// <summary>
        /// Reverses each tile's travel direction by looking along its negated forward. Tile order
        /// and Ids are unchanged.
        /// </summary>
        public void FlipDirections() {
            foreach (var item in Tiles) {
                Quaternion newRot = Quaternion.LookRotation(item.Controller.Body.Direction.transform.forward * -1.0f);
                item.Controller.Body.Direction.transform.rotation = newRot;
            }
        }

        /// <summary>
        /// Keeps the first tile and maps every other Id to Count - Id. For example, with 10 tiles,
        /// Id 1 becomes 9 and Id 9 becomes 1. The remaining tiles are then reattached in reversed
        /// list order so they become the last children in reverse.
        /// </summary>
        public void ReverseTilesSequence() {
            var tilesWihoutStart = new List<ToolDefinitionTile>(Tiles);
            tilesWihoutStart.RemoveAt(0);
            foreach (var item in tilesWihoutStart) {
                item.transform.parent = null;
                print(item.Id + ", to " + (Tiles.Count - item.Id));
                item.Id = Tiles.Count - item.Id;
            }
            tilesWihoutStart.Reverse();
            foreach (var item in tilesWihoutStart) {
                item.transform.parent = transform;
            }
        }

        public void RandomizeRegularTilesVariations() {
            foreach (var item in Tiles) {
                if (Types.IsRegular(item.Type)) {
                    item.Controller.SetTileType(TileType.Regular, GetDefaultTileMaterials(), item.FlipUV, item.ModelName);
                }
            }
        }

        /// <summary>
        /// When a destroyed tile is found in the list, the list is rebuilt and drawing stops for
        /// this call.
        /// </summary>
        private void OnDrawGizmos() {
            if (!this.drawGizmos) return;
            foreach (var item in Tiles) {
                if (item != null) {
                    Vector3 dirStart = item.Controller.Body.Direction.position + (Vector3.up * 0.1f);
                    Gizmos.color = Color.green;
                    Gizmos.DrawLine(dirStart, dirStart + (item.Controller.Body.Direction.forward * 0.5f));

                    if (item.Building == null) {
                        Gizmos.DrawIcon(item.transform.position + (Vector3.up * 0.2f), "NoConnections");
                    }
                }
                else {
                    Refresh();
                    break;
                }
            }
        }

        /// <summary>
        /// The type is stored on the tile first because GetMaterialByState reads it from the tile.
        /// </summary>
        public void SetTileType(ToolDefinitionTile tile, TileType type) {
            tile.Type = type;
            tile.Controller.SetTileType(type, GetMaterialByState(tile), tile.FlipUV, tile.ModelName);
        }

        public void SetProgressColors(ToolDefinitionTile tile, Color color) {
            tile.Controller.SetProgressColors(color);
        }

        public void SetStateBroken(ToolDefinitionTile tile, TileBrokenStateType brokenState) {
            tile.BrokenState = brokenState;
            tile.Controller.SetTileType(tile.Type, this.GetMaterialByState(tile), tile.FlipUV, tile.ModelName);
        }

        public void SetStateOccupy(ToolDefinitionTile tile) {
            var materials = GetMaterialByState(tile);
            tile.Controller.SetTileMaterial(materials.Body);
        }

        /// <summary>
        /// The colour is not reset per tile, so a non-dependency tile takes the colour of the last
        /// dependency tile before it, or white if none came before.
        /// </summary>
        public void SetDistricts() {
            Color col = Color.white;
            foreach (var item in Tiles) {
                if (Types.IsDependency(item.Type)) {
                    switch (Types.ConvertTileTypeToDistrict(item.Type)) {
                        case DistrictType.Empty:
                        col = Colors.Empty;

                        break;
                        case DistrictType.Police:
                        col = Colors.Police;

                        break;
                        case DistrictType.Piggy:
                        col = Colors.Piggy;

                        break;
                        case DistrictType.Train:
                        col = Colors.Train;

                        break;
                        case DistrictType.TownHall:
                        col = Colors.TownHall;

                        break;
                        default:
                        break;
                    }
                }
                item.Controller.SetProgressColors(col);
            }
        }

        public void SetPartyColors(List<Color> colors) {
            foreach (var item in Tiles) {
                Color col = colors[item.Id % colors.Count];
                col = colors[Random.Range(0, colors.Count)];
                Vector3 pos = item.transform.position;
                // The sine of the position sum maps into 0 to 1 and is scaled by MAX_COLOR_OFFSET.
                // A sine of 1 adds 0.06 and a sine of -1 adds 0.
                col.r += (Mathf.Sin(pos.x + pos.y + pos.z) * HALF + HALF) * MAX_COLOR_OFFSET;
                col.g += (Mathf.Sin(pos.x + pos.y + pos.z) * HALF + HALF) * MAX_COLOR_OFFSET;
                if (Types.IsFixed(item.Type)) {
                    col.a = MeshHelper.TypeToAlpha(item.Type);
                }
                // Writes vertex colours into the shared mesh, so every tile using that mesh sees
                // the change.
                Mesh mesh = item.Controller.Body.Model.GetComponent<MeshFilter>().sharedMesh;
                mesh.colors = TilesMeshCtrl.SetColors(col, mesh.vertices);
            }
        }

        public void ResetColors() {
            foreach (var item in Tiles) {
                item.Controller.SetTileType(item.Type, this.GetMaterialByState(item), item.FlipUV, item.ModelName);
            }
        }
    }
}


[System.Serializable]
public class AnimObjectItem {
    public GameObject AnimGo;
    public Animator Anim;
    public List<AnimationClip> Clips;
    public List<string> ClipsNames;
}

[System.Serializable]
public class AnimObjectsData {
    public List<AnimObjectItem> Data = new List<AnimObjectItem>();
}
