/*
 * Drives one tile in the layout tool through its TileBody, using the config's list of tile model
 * prefabs. SetModel swaps the body for a prefab found by name and prepares it. SetTileType names
 * the tile and applies mesh, materials and steal or gacha extras. The remaining methods pass
 * highlight, steal, at-risk and progress changes on to the body.
 */
namespace BoardKings.Layouts.Tool
{
    using BoardKings.Layouts.Definitions;
    using BoardKings.Layouts.Extras;
    using BoardKings.Layouts.InGame;
    using UnityEngine;

    public class TileController : MonoBehaviour
    {
        /// <summary>
        /// Yields names such as Tile_Steal from the tile type.
        /// </summary>
        private const string FORMATOR_TILE_NAME = "Tile_{0}";

        public SO_TileConfigData ConfigData;
        public TileBody Body;

        public void SetTileType(TileType type, TileMaterials materials, bool flipUv, string modelName)
        {
            this.gameObject.name = string.Format(FORMATOR_TILE_NAME, type.ToString());

            this.Body.SetupTileMesh(type, flipUv, modelName, this.ConfigData.Data.Models.Tiles);

            this.Body.SetModelMaterial(materials.Body);
            this.Body.SetProgresseslMaterial(materials.Progress);
            // Runs last because it destroys and recreates the extra object for the new type.
            this.Body.InitExtras(type, this.ConfigData.Data.Extras, flipUv);
        }

        public void SetTileMaterial(Material mat)
        {
            this.Body.SetModelMaterial(mat);
        }

        public void SetModel(string modelName)
        {
            // Lookup is by exact prefab name; an unknown name leaves the current model in place.
            var found = this.ConfigData.Data.Models.Tiles.Find(x => x.name == modelName);

            if (found != null)
            {
                this.Body.InitModel(found);
                // SetupModel searches the body that InitModel just created, so these two calls
                // must stay in this order.
                this.Body.SetupModel(this.ConfigData);
            }
        }

        public void SetHeighlight(float value)
        {
            if (this.Body.ModelRenderer != null)
            {
                Skinner.SetHighlight(this.Body.ModelRenderer, value);
            }
        }

        /// <summary>
        /// Acts only when the extra object is a TileTextSteal; gacha text or no extra object makes
        /// this a no-op.
        /// </summary>
        public void SetStealFxActiveState(bool active)
        {
            if (this.Body.TileExtraObject != null)
            {
                var fx = this.Body.TileExtraObject as TileTextSteal;

                if (fx != null)
                {
                    fx.ActivateFX(active);
                }
            }
        }

        public void SetText(string text)
        {
            this.Body.SetTextOfExtraObject(text);
        }

        public void HideExtraObject()
        {
            this.Body.SetExtraObjectActiveState(false);
        }
        
        public void ShowExtraObject()
        {
            this.Body.SetExtraObjectActiveState(true);
        }

        /// <summary>
        /// Does nothing without an extra object. Open applies the open-steal look and the steal
        /// text's open state; closed restores the regular Steal mesh and the closed text state.
        /// </summary>
        public void SetStealState(bool isOpen, bool flipUv, string modelName)
        {
            if (this.Body.TileExtraObject != null)
            {
                if (isOpen)
                {
                    Skinner.ApplyTileTypeOpenSteal(this.Body.ModelRenderer, flipUv, modelName, this.ConfigData.Data.Models.Tiles);
                    (this.Body.TileExtraObject as TileTextSteal).SetStealStateOpen();
                }
                else
                {
                    Skinner.SetUpMeshByType(this.Body.ModelRenderer, TileType.Steal, flipUv, modelName, this.ConfigData.Data.Models.Tiles);

                    (this.Body.TileExtraObject as TileTextSteal).SetStealStateClose();
                }
            }
        }

        #region At Risk
        public void SetTileAtRiskState(TileAtRiskStateType type)
        {
            this.Body.SetAtRiskState(type);
        }

        /// <summary>
        /// These three need the at-risk marker that SetupModel creates through InitAtRisk.
        /// </summary>
        public void AnimateAtRiskOpen()
        {
            this.Body.AtRisk.Open();
        }

        public void AnimateAtRiskClose()
        {
            this.Body.AtRisk.Close();
        }

        public void AnimateAtRiskHalf()
        {
            this.Body.AtRisk.Half();
        }
        #endregion

        #region Active Progress

        public void SetActiveProgressType(TileActiveProgressType type)
        {
            this.Body.ShowActiveProgress(type);
        }

        public void SetProgressUv(bool flip, string modelName)
        {
            // Finds the source model by exact name among the configured tile prefabs; its progress
            // meshes become the base for the new UVs.
            var findedTileModel = this.ConfigData.Data.Models.Tiles.Find(x => x.name == modelName);
            
            this.Body.SetProgressUv(flip, findedTileModel);
        }

        public void SetProgressColors(Color color)
        {
            this.Body.SetProgressColor(color);
        }

        public void SetProgressValue(float value)
        {
            this.Body.SetProgressValue(value);
        }
        #endregion
    }
}
