/*
 * Prepares a theme's tile materials from the tile configuration and chooses a tile's body and
 * progress materials from its type, broken state and occupation. The in-game and tool partial
 * parts feed their own tile kinds into the same private choice.
 */
using BoardKings.Layouts.Definitions;
using BoardKings.Layouts.Tool;
using UnityEngine;

namespace BoardKings.Layouts.Theme
{
    /// <summary>
    /// A layout's tiles: the theme's tile materials, and which of them a tile is drawn with in its state
    /// </summary>
    public partial class BaseTiles : MonoBehaviour
    {
        public SO_TileConfigData ConfigData;

        private TileMaterialsSet _materials;

        protected void PrepareThemedMaterials(ThemeTileData themeData)
        {
            _materials = Skinner.PrepareTileRegularMaterials(themeData, ConfigData);
        }

        protected TileMaterials GetDefaultTileMaterials()
        {
            return GetMaterials(TileType.Regular, false, false);
        }

        /// <summary>
        /// Progress always comes from the configuration, while Body stays null until a theme is
        /// prepared. Transition tiles come first, then fixed tiles, which use the first fixed
        /// material and ignore breakage. Broken tiles come next, and regular tiles last. For
        /// example, a broken occupied regular tile gets RegularBrokenOccupyed. A fixed tile gets
        /// the broken or regular material when no fixed materials exist.
        /// </summary>
        private TileMaterials GetMaterials(TileType type, bool broken, bool occupied)
        {
            var result = new TileMaterials { Progress = ConfigData.Data.Materials.Progress };

            if (_materials == null)
            {
                return result;
            }

            if (type == TileType.Transition)
            {
                result.Body = _materials.Transition;
            }
            else if (type.IsFixed() && _materials.FixedMaterials.Length > 0)
            {
                result.Body = occupied ? _materials.FixedMaterialsOccupied[0] : _materials.FixedMaterials[0];
            }
            else if (broken)
            {
                result.Body = occupied ? _materials.RegularBrokenOccupyed : _materials.RegularBroken;
            }
            else
            {
                result.Body = occupied ? _materials.RegularOccupyed : _materials.Regular;
            }

            return result;
        }
    }
}
