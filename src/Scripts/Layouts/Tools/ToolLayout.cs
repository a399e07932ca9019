/*
 * Mirrors a board layout inside the editor tool and converts it in both directions. Load fills the
 * tool's connection groups from a layout config and optional server data, links tiles to
 * buildings, applies saved broken, occupied and level states, then raises OnLayoutChange.
 * PrepareToSave instantiates the export prefab and rebuilds tiles, buildings, glue, anchors and
 * district cameras as definition components under it. ConvertForExportTileConnections packs the
 * tile-to-building, district, type, level, broken and occupied arrays for the server. ThemeHolder
 * must be assigned before Load or SetTheme, since both read its theme data.
 */
using BoardKings.Board;
using BoardKings.Game;
using BoardKings.Layouts.Definitions;

using Game.Layouts.Tool;
using Game.Layouts.Tool.DistrictsCameras;

using MiniGames;

using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

namespace BoardKings.Layouts.Tool
{
    public class ToolLayout : MonoBehaviour, IToolThemeHolder
    {
        /// <summary>
        /// Texture property on the background sphere's material that receives the theme's
        /// background gradient in SetTheme.
        /// </summary>
        public const string SHADER_PROPERTY_GRADIENT = "_Curr_Gradient";

        public ToolLayoutConnections Connections;
        public ThemeType Theme;

        public DefinitionLayout PrefabExportLayout;

        /// <summary>
        /// Filled with id, name, version and mayor fields by Load, and its Id becomes the id of the
        /// server definition built by ConvertForExportTileConnections.
        /// </summary>
        public LayoutConnectionsData ConnectionsData = new LayoutConnectionsData();
        public event Action OnLayoutChange;

        /// <summary>
        /// Chooses the layout of the BuildingsLevels array on save: true writes one level per
        /// building in building-list order, false writes one level per tile that has a building, in
        /// tile order.
        /// </summary>
        public bool IsBuildingsLevelsSaveAsNewVersion = true;

        public ToolThemeHolder ThemeHolder { get; set; }

        public GameObject Go
        {
            get
            {
                return gameObject;
            }
        }

        public string NameSave;

        public int PopIndexSave;
        public int PopIndexLoad;
        public ThemeType StartTheme;

        /// <summary>
        /// Empties tiles, buildings, board, glue, district cameras and the mini game holder;
        /// anchors and the background sphere are left as they are.
        /// </summary>
        public void Clear()
        {
            Connections.Tiles.Clear();
            Connections.Buildings.Clear();

            Connections.Board.Clear();
            Connections.Glue.Clear();
            Connections.DistricstCameras.Clear();
            Connections.MiniGameHolder.Clear();
        }

        public DefinitionLayout PrepareToSave()
        {
            // Refreshing first makes the tile, building and glue lists match the current scene
            // before they are copied, so the export does not miss items or include stale ones.
            Connections.Buildings.Refresh();
            Connections.Tiles.Refresh();
            Connections.Glue.Refresh();

            // The export prefab is placed at the origin, so the world poses copied onto its new
            // children also give their positions relative to the layout root.
            GameObject preparedToSaveLayout = Instantiate(PrefabExportLayout.gameObject, Vector3.zero, Quaternion.identity);

            DefinitionLayout layout = preparedToSaveLayout.GetComponent<DefinitionLayout>();
            ExportLayoutConnections con = preparedToSaveLayout.GetComponent<ExportLayoutConnections>();

            layout.Tiles = ConvertForExportTiles(con.Tiles.transform);
            layout.Buildings = ConvertForExportBuildings(con.Buildings);
            layout.Glue = ConvertForExportGlue(con.Glue.transform);

            // Anchors go from the tool into the export layout here; Load copies them the other
            // way.
            LayoutToolHelper.CopyAnchors(layout.Anchors, Connections.Anchors.Anchors);
            Transform districtsCamerasHolder = CreateDistrictsCamerasHolder(preparedToSaveLayout.transform);
            // Board and mini game data are not part of this export; only tiles, buildings, glue,
            // anchors and district cameras are written to the returned layout.
            layout.Anchors.DistrictsCameras = ConvertForExportDistrictsCameras(Connections.DistricstCameras.Cameras, districtsCamerasHolder.transform);

            return layout;
        }

        /// <summary>
        /// Creates an empty child at the parent's local origin to hold the exported camera objects.
        /// </summary>
        private Transform CreateDistrictsCamerasHolder(Transform parent)
        {
            GameObject districtsCamerasHolder = new GameObject("DISTRICTS_CAMERAS");
            districtsCamerasHolder.transform.parent = parent;
            districtsCamerasHolder.transform.localPosition = Vector3.zero;

            return districtsCamerasHolder.transform;
        }

        /// <summary>
        /// Each of the four district cameras (Piggy, Police, TownHall, Train) is converted into a
        /// camera definition whose object is placed under the given holder.
        /// </summary>
        private DistrictsCamerasDefinitions ConvertForExportDistrictsCameras(DistrictsCameras cameras, Transform holder)
        {
            DistrictsCamerasDefinitions districtsCamerasDefinitions = new DistrictsCamerasDefinitions
            {
                Piggy = Connections.DistricstCameras.Cameras.ConvertToCameraDefinition(Connections.DistricstCameras.Cameras.Piggy, holder),
                Police = Connections.DistricstCameras.Cameras.ConvertToCameraDefinition(Connections.DistricstCameras.Cameras.Police, holder),
                TownHall = Connections.DistricstCameras.Cameras.ConvertToCameraDefinition(Connections.DistricstCameras.Cameras.TownHall, holder),
                Train = Connections.DistricstCameras.Cameras.ConvertToCameraDefinition(Connections.DistricstCameras.Cameras.Train, holder),
            };

            return districtsCamerasDefinitions;
        }

        /// <summary>
        /// Each tool tile becomes a new GameObject with a DefinitionTile component, keeping list
        /// order, so index i of the result matches tile i of Connections.Tiles.Tiles.
        /// </summary>
        DefinitionTile[] ConvertForExportTiles(Transform parent)
        {
            List<DefinitionTile> tiles = new List<DefinitionTile>();

            foreach (ToolDefinitionTile tile in Connections.Tiles.Tiles)
            {
                GameObject newTileGameObject = new GameObject(tile.name);
                // Position and rotation are set in world space before parenting; Unity's parent
                // setter keeps the world pose, so the tile stays where it was in the tool.
                newTileGameObject.transform.position = tile.transform.position;
                newTileGameObject.transform.rotation = tile.transform.rotation;
                newTileGameObject.transform.parent = parent;

                DefinitionTile newTile = newTileGameObject.AddComponent<DefinitionTile>();
                newTile.Id = tile.Id;
                newTile.Type = tile.Type;
                newTile.FlipUV = tile.FlipUV;
                newTile.FlipUVProgress = tile.FlipUVProgress;
                newTile.ModelName = tile.ModelName;
                // The exported Direction comes from the rotation of the tile controller's body
                // direction transform, not from the tile's own rotation set above.
                newTile.Direction = tile.Controller.Body.Direction.rotation;
                newTile.ActiveProgress = tile.ActiveProgress;
                newTile.StepData = tile.StepData;

                tiles.Add(newTile);
            }

            return tiles.ToArray();
        }

        /// <summary>
        /// Copies every glue item onto a new object under the parent with its world pose and model
        /// name only.
        /// </summary>
        DefinitionGlue[] ConvertForExportGlue(Transform parent)
        {
            List<DefinitionGlue> glue = new List<DefinitionGlue>();

            foreach (ToolGlueItem gl in Connections.Glue.Glue)
            {
                GameObject newGlueGameObject = new GameObject(gl.name);
                newGlueGameObject.transform.position = gl.transform.position;
                newGlueGameObject.transform.rotation = gl.transform.rotation;
                newGlueGameObject.transform.parent = parent;

                DefinitionGlue newGlue = newGlueGameObject.AddComponent<DefinitionGlue>();
                newGlue.ModelName = gl.ModelName;

                glue.Add(newGlue);
            }

            return glue.ToArray();
        }

        /// <summary>
        /// Dependency building types become DefinitionDependency with their three parts, all other
        /// types a plain DefinitionBuilding; both get the tool building's Id through the shared
        /// base reference.
        /// </summary>
        DefinitionBuilding[] ConvertForExportBuildings(Transform parent)
        {
            List<DefinitionBuilding> buildings = new List<DefinitionBuilding>();

            foreach (ToolBuilding building in Connections.Buildings.Buildings)
            {
                GameObject newBuildingGameObject = new GameObject(building.name);
                newBuildingGameObject.transform.position = building.transform.position;
                newBuildingGameObject.transform.rotation = building.transform.rotation;
                newBuildingGameObject.transform.parent = parent;

                DefinitionBuilding newBuilding;

                if (Types.IsDependency(building.Type))
                {
                    DefinitionDependency newBuildingDependency = newBuildingGameObject.AddComponent<DefinitionDependency>();
                    newBuildingDependency.Part_1 = building.part_1;
                    newBuildingDependency.Part_2 = building.part_2;
                    newBuildingDependency.Part_3 = building.part_3;

                    newBuilding = newBuildingDependency;
                }
                else
                {
                    newBuilding = newBuildingGameObject.AddComponent<DefinitionBuilding>();
                }
                newBuilding.Id = building.Id;

                buildings.Add(newBuilding);
            }

            return buildings.ToArray();
        }

        /// <summary>
        /// Builds the server-side connection data from the live tool objects rather than from the
        /// layout argument.
        /// </summary>
        public LayoutDefinitionServer ConvertForExportTileConnections(DefinitionLayout layout)
        {
            LayoutDefinitionServer layoutDef = new LayoutDefinitionServer();

            LayoutDefinitionServerData data = new LayoutDefinitionServerData();
            List<int> tileConnections = new List<int>();
            List<Building.BuildingType> buildingsConnections = new List<Building.BuildingType>();
            List<int> buildingsLevels = new List<int>();
            List<bool> buildingsBroken = new List<bool>();
            List<bool> buildingsOccupy = new List<bool>();
            List<Path.Data.DistrictType> districtsConnections = new List<Path.Data.DistrictType>();

            // A district carries forward along the tile list: a dependency tile switches the
            // current district and every following tile with a building inherits it, e.g. a Police
            // dependency tile followed by two building tiles adds Police three times; building
            // tiles before any dependency get Empty.
            Path.Data.DistrictType lastDistrict = Path.Data.DistrictType.Empty;

            foreach (ToolDefinitionTile t in Connections.Tiles.Tiles)
            {
                if (t.Building != null)
                {
                    if (Types.IsDependency(t.Type))
                    {
                        lastDistrict = Types.ConvertTileTypeToDistrict(t.Type);
                    }

                    // Districts are only appended for tiles with a building, so TileToDistrictMap
                    // is shorter than TileToBuildingMap whenever some tile has none.
                    districtsConnections.Add(lastDistrict);

                    tileConnections.Add(t.Building.Id);
                }
                else
                {
                    Debug.Log("NO BUILDING!!!!!");
                    // Tiles without a building are stored as -1, which Load treats as no link.
                    tileConnections.Add(-1);
                }
            }

            // With 12 buildings on 40 tiles the new format writes 12 levels; the old format writes
            // one level per tile that has a building, in tile order.
            if (IsBuildingsLevelsSaveAsNewVersion)
            {
                foreach (ToolBuilding building in Connections.Buildings.Buildings)
                {
                    buildingsLevels.Add(building.LevelStart);
                }
            }
            else
            {
                foreach (ToolDefinitionTile tile in Connections.Tiles.Tiles)
                {
                    if (tile.Building != null)
                    {
                        buildingsLevels.Add(tile.Building.LevelStart);
                    }
                }
            }

            // Types, broken and occupied flags are written in building-list order, so Load reads
            // them by building Id.
            foreach (ToolBuilding building in Connections.Buildings.Buildings)
            {
                buildingsConnections.Add(Types.ConvertTileTypeToBuilding(building.Type));
                buildingsBroken.Add(building.isBroken);
                buildingsOccupy.Add(building.isOccupyed);

            }

            data.TileToBuildingMap = tileConnections.ToArray();
            data.BuildingsTypes = buildingsConnections.ToArray();
            data.TileToDistrictMap = districtsConnections.ToArray();
            data.BuildingsLevels = buildingsLevels.ToArray();
            data.BuildingsBroken = buildingsBroken.ToArray();
            data.BuildingsOccupy = buildingsOccupy.ToArray();

            layoutDef.Data = data;
            layoutDef.id = ConnectionsData.Id;

            return layoutDef;
        }

        /// <summary>
        /// Init order matters: cameras, tiles and buildings are created from the config layout
        /// before server data links them, and theme data from ThemeHolder is needed for tiles and
        /// glue.
        /// </summary>
        public void Load(SO_LayoutConnections config, LayoutDefinitionServer serverData)
        {
            DefinitionLayout layout = config.Layout;

            ConnectionsData.Id = config.Id;
            ConnectionsData.Name = config.Name;
            ConnectionsData.Version = config.Version;
            ConnectionsData.MayorChat = config.MayorChat;
            ConnectionsData.MayorPortrait = config.MayorPortrait;
            ConnectionsData.MayorBunny = config.MayorBunny;

            Connections.DistricstCameras.InitLoadedDistrictsCameras(layout.Anchors.DistrictsCameras);
            Connections.Tiles.Init(layout.Tiles, ThemeHolder.Data.ThemeLayoutData.Tile);
            Connections.Buildings.Init(layout.Buildings);
            Connections.Board.Init(config);

            LayoutToolHelper.CopyAnchors(Connections.Anchors.Anchors, config.Layout.Anchors);
            Connections.Glue.Init(layout.Glue, ThemeHolder.Data.ThemeLayoutData.Glue);

            // Only the first supported mini game is loaded into the holder; with none the holder
            // is emptied.
            if (config != null && config.SupportedLayoutGames != null && config.SupportedLayoutGames.Count > 0 && Connections.MiniGameHolder != null)
            {
                Connections.MiniGameHolder.Init(config.SupportedLayoutGames[0]);
            }
            else if (Connections.MiniGameHolder != null)
            {
                Connections.MiniGameHolder.Clear();
            }

            // Applies the current theme to the freshly created board, glue, tiles and buildings
            // before server states are set.
            SetTheme();

            if (serverData != null)
            {
                foreach (ToolDefinitionTile tile in Connections.Tiles.Tiles)
                {
                    // TileToBuildingMap is indexed by tile Id and holds building Ids; tiles whose
                    // Id is past the array end, or whose entry is -1, stay unlinked.
                    if (serverData.Data.TileToBuildingMap.Length > tile.Id && serverData.Data.TileToBuildingMap[tile.Id] > -1)
                    {
                        tile.Building = Connections.Buildings.Buildings.Find(x => x.Id == serverData.Data.TileToBuildingMap[tile.Id]);

                        if (tile.Building != null)
                        {
                            // A building reachable from several tiles collects all of them in
                            // connectedTiles and ends up with the type and name of the last linked
                            // tile, e.g. Id 3 is renamed 3_Building_ followed by that type.
                            tile.Building.connectedTiles.Add(tile);
                            tile.Building.Type = tile.Type;

                            tile.Building.name = tile.Building.Id + "_Building_" + tile.Building.Type;
                        }
                    }
                }
            }
            foreach (ToolBuilding building in Connections.Buildings.Buildings)
            {
                if (serverData != null && serverData.Data.BuildingsBroken != null)
                {
                    // BuildingsBroken and BuildingsOccupy are indexed by building Id, so each
                    // array needs an entry for every building Id present; the tile group is passed
                    // in so the state can be reflected on the tiles.
                    building.SetBrokenState(serverData.Data.BuildingsBroken[building.Id], Connections.Tiles);
                }

                if (serverData != null && serverData.Data.BuildingsOccupy != null)
                {
                    building.SetOccupyState(serverData.Data.BuildingsOccupy[building.Id], Connections.Tiles);
                }
            }

            if (serverData != null && serverData.Data.BuildingsLevels != null)
            {
                // A levels array as long as the tile list is read per tile by tile Id; any other
                // length is read per building by building Id, matching the new save format.
                if (serverData.Data.BuildingsLevels.Length == Connections.Tiles.Tiles.Count)
                {
                    foreach (ToolDefinitionTile tile in Connections.Tiles.Tiles)
                    {
                        if (tile.Building != null)
                        {
                            // Both the start level and the visual test level receive the saved
                            // value.
                            tile.Building.LevelStart = serverData.Data.BuildingsLevels[tile.Id];
                            tile.Building.LevelVisualTests = serverData.Data.BuildingsLevels[tile.Id];
                        }
                    }
                }
                else
                {
                    foreach (ToolBuilding building in Connections.Buildings.Buildings)
                    {
                        if (building != null)
                        {
                            building.LevelStart = serverData.Data.BuildingsLevels[building.Id];
                            building.LevelVisualTests = serverData.Data.BuildingsLevels[building.Id];
                        }
                    }
                }
            }

            // Raised last so listeners see the layout with theme, links and saved states all
            // applied.
            OnLayoutChange.Invoke();
        }


        /// <summary>
        /// Pushes the theme data held by ThemeHolder to board, glue, tiles and buildings, then to
        /// the scene's shadow view and background sphere when they exist.
        /// </summary>
        public void SetTheme()
        {
            BoardKings.Layouts.Theme.ThemeLayoutData data = ThemeHolder.Data.ThemeLayoutData;

            Connections.Board.SetTheme(data.Board);
            // Per-theme board channel values are looked up by the theme's enum name.
            Connections.Board.TrySetIgnoreChannelsValues(ThemeHolder.Theme.ToString(), Connections.Board.PerThemeValues);

            Connections.Glue.SetTheme(data.Glue, ThemeHolder.OuterGlue);
            Connections.Tiles.SetTheme(data.Tile);
            Connections.Buildings.SetTheme(ThemeHolder.Data);

            var shadowSystemView_Editor = FindObjectOfType<ShadowSystemView_Editor>();
            if (shadowSystemView_Editor != null && ThemeHolder.Data.ShadowColor != null)
            {
                shadowSystemView_Editor.SetColor(ThemeHolder.Data.ShadowColor.Color);
            }

            if (Connections.BgSphere != null)
            {
                // sharedMaterial changes the material asset itself, so every renderer using it
                // shows the new gradient, not only this sphere.
                Connections.BgSphere.sharedMaterial.SetTexture(SHADER_PROPERTY_GRADIENT, ThemeHolder.Data.BGData.BackgroundGradient);
            }
        }
    }
}
