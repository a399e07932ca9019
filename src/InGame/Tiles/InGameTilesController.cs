/*
 * Spawns board tiles and routes every visual change to each tile's controller. TileContext keeps a
 * tile's definition, controller and current type, broken state and occupy state. Each setter
 * writes the new value into the context first, then reapplies the type with the material from
 * GetMaterialByState. InitController must run before InitTile, because it supplies the prefab and
 * prepares the materials. InitPartyColors must also come first if tiles should get a party colour.
 * That colour is a random pick from the list, tinted by the tile's position.
 */
using BoardKings.Utils;
using BoardKings.Layouts.Tool;
using BoardKings.Layouts.Theme;
using System.Collections.Generic;
using UnityEngine;
using MideRel.Extensions;
using BoardKings.Layouts.Extras;
using System;
using System.Linq;


#region TileContext

namespace BoardKings.Layouts.InGame
{
    /// <summary>
    /// A mutable record per tile. The controller methods rebuild visuals from these fields, so they
    /// must be kept in step with what the tile shows.
    /// </summary>
    public class TileContext
    {
        public Definitions.DefinitionTile Definition;
        public TileController Controller;
        public TileBrokenStateType BrokenState;
        public TileOccupyStateType OccupyState;
        public TileType CurrentTileType;
        /// <summary>
        /// Stays null when no party colours were supplied.
        /// </summary>
        public Color? PartyColor;

        public TileContext(Definitions.DefinitionTile definition, TileController controller)
        {
            Definition = definition;
            Controller = controller;
            BrokenState = TileBrokenStateType.None;
            OccupyState = TileOccupyStateType.None;
            // Starts as the definition's type but is changed by SetTileType, while Definition.Type
            // stays untouched.
            CurrentTileType = definition.Type;
        }
    }

    #endregion TileContext

    public class InGameTilesController : BaseTiles
    {
        private const float MAX_COLOR_OFFSET = 0.06f;
        private GameObject _tilePrefab;
        private List<Color> _partyColors;

        public void InitController(ThemeTileData themeData, GameObject tileFab)
        {
            _tilePrefab = tileFab;
            PrepareThemedMaterials(themeData);            
        }

        public void InitPartyColors(List<Color> partyColors)
        {
            _partyColors = partyColors;
        }

        public TileContext InitTile(Definitions.DefinitionTile definition)
        {
            // The tile is instantiated as a child of this controller, at the definition's world
            // position and rotation.
            var tileGO = Instantiate(_tilePrefab, definition.transform.position, definition.transform.rotation,
                transform);
            var tileController = tileGO.GetComponent<TileController>();
            var tile = new TileContext(definition, tileController);
            
            tileController.SetModel(definition.ModelName);
            // A new tile gets the default materials. Later changes pick materials through
            // GetMaterialByState.
            tileController.SetTileType(definition.Type, GetDefaultTileMaterials(), definition.FlipUV, definition.ModelName);
            tileController.Body.Direction.rotation = definition.Direction;
            tileController.SetActiveProgressType(definition.ActiveProgress);
            tileController.SetProgressUv(definition.FlipUVProgress, definition.ModelName);
            // Runs after the constructor has set CurrentTileType, so the fixed-type alpha check
            // sees the definition's type.
            tile.PartyColor = GetPartyColor(_partyColors, tile);
            return tile;
        }

        public void SetTileType(TileContext tile, TileType type)
        {
            // Stored before the material lookup, which receives the whole context.
            tile.CurrentTileType = type;
            tile.Controller.SetTileType(type, GetMaterialByState(tile), tile.Definition.FlipUV, tile.Definition.ModelName);
        }

        public void SetStateBroken(TileContext tile, TileBrokenStateType brokenState)
        {
            tile.BrokenState = brokenState;
            tile.Controller.SetTileType(tile.CurrentTileType, GetMaterialByState(tile), tile.Definition.FlipUV, tile.Definition.ModelName);
        }

        public void SetStateOccupy(TileContext tile, TileOccupyStateType occupyState)
        {
            tile.OccupyState = occupyState;
            tile.Controller.SetTileType(tile.CurrentTileType, GetMaterialByState(tile), tile.Definition.FlipUV, tile.Definition.ModelName);
        }

        /// <summary>
        /// Prepares the new theme's materials and swaps only each tile's body material. Tile types
        /// are not reapplied.
        /// </summary>
        public void SetTheme(List<TileContext> tiles, ThemeTileData themeData)
        {
            PrepareThemedMaterials(themeData);

            foreach (var tile in tiles)
            {
                tile.Controller.SetTileMaterial(GetMaterialByState(tile).Body); 
            }
        }

        public void SetTileHighlight(TileContext tile, float value)
        {
            // An exact zero restores the state material instead of passing zero on as a highlight
            // value.
            if (value == 0)
            {
                // remove highlight
                tile.Controller.Body.SetModelMaterial(GetMaterialByState(tile).Body);
            }
            else
            {
                tile.Controller.SetHeighlight(value);
            }
        }

        public float GetHeighlightValue(TileContext tile)
        {
            return tile.Controller.Body.GetHeighlightValue();
        }

        public void SetStealFxActiveState(TileContext tile, bool active)
        {            
            tile.Controller.SetStealFxActiveState(active);
        }

        public void SetStealText(TileContext tile, string text)
        {
            tile.Controller.SetText(text);
        }

        /// <summary>
        /// Gacha text and steal text both go through the same controller SetText.
        /// </summary>
        public void SetGatchaText(TileContext tile, string text)
        {
            tile.Controller.SetText(text);
        }

        public void SetGatchaState(TileContext tile, bool isOpen)
        {
            if (isOpen)
            {
                tile.Controller.ShowExtraObject();
            }
            else
            {
                tile.Controller.HideExtraObject();
            }
        }

        public void SetStealState(TileContext tile, bool isOpen)
        {
            tile.Controller.SetStealState(isOpen, tile.Definition.FlipUV, tile.Definition.ModelName);
        }

        public void SetTileAtRiskState(TileContext tile, TileAtRiskStateType type)
        {
            tile.Controller.SetTileAtRiskState(type);
        }

        public void AnimateAtRiskOpen(TileContext tile)
        {
            tile.Controller.AnimateAtRiskOpen();
        }

        public void AnimateAtRiskClose(TileContext tile)
        {
            tile.Controller.AnimateAtRiskClose();
        }

        public void AnimateAtRiskHalf(TileContext tile)
        {
            tile.Controller.AnimateAtRiskHalf();
        }

        public void SetActiveProgressType(TileContext tile, TileActiveProgressType type)
        {
            tile.Controller.SetActiveProgressType(type);
        }

        public void SetProgressValue(TileContext tile, float value)
        {
            tile.Controller.SetProgressValue(value);
        }

        public void SetProgressColors(TileContext tile, Color color)
        {
            tile.Controller.SetProgressColors(color);
        }

        public void SetPartyColor(TileContext tile)
        {
            // Computed lazily for tiles that were created before party colours were supplied.
            if (!tile.PartyColor.HasValue)
            {
                tile.PartyColor = GetPartyColor(_partyColors, tile);
            }

            // The sharedMesh is written, so every renderer using that same mesh gets the new
            // vertex colours.
            var mesh = tile.Controller.Body.Model.GetComponent<MeshFilter>().sharedMesh;
            // If there are still no party colours, white is used.
            mesh.colors = TilesMeshCtrl.SetColors(tile.PartyColor ?? Color.white, mesh.vertices);
        }

        private Color? GetPartyColor(List<Color> colors, TileContext tile)
        {
            if (colors.IsNullOrEmpty())
            {
                return default;
            }

            // Random.Range with integers excludes the upper bound, so the index runs from 0 to
            // Count-1.
            var resColor = colors[UnityEngine.Random.Range(0, colors.Count)];
            var pos = tile.Definition.transform.position;
            // The sine of the position sum is mapped to the range 0..1 and scaled by 0.06, then
            // added to red and green only. A position sum of 0 gives sin 0 = 0, then 0.5, so both
            // channels gain 0.03. Values can pass 1.
            resColor.r = resColor.r + (Mathf.Sin(pos.x + pos.y + pos.z) * 0.5f + 0.5f) * MAX_COLOR_OFFSET;
            resColor.g = resColor.g + (Mathf.Sin(pos.x + pos.y + pos.z) * 0.5f + 0.5f) * MAX_COLOR_OFFSET;

            // sand fixed types handle            
            if (tile.CurrentTileType.IsFixed())
            {
                // For fixed types, alpha is replaced by the type's encoded value from TypeToAlpha.
                resColor.a = tile.CurrentTileType.TypeToAlpha();
            }

            return resColor;
        }

        public void ResetTilePartyColor(TileContext tile)
        {
            // Reapplies the current type with its state material. The stored PartyColor is kept,
            // so a later SetPartyColor reuses the same colour.
            tile.Controller.SetTileType(tile.CurrentTileType, GetMaterialByState(tile), tile.Definition.FlipUV, tile.Definition.ModelName);
       }

    }
}
