/*
 * Builds per-theme materials for the board and tiles, and swaps tile meshes on renderers.
 * PrepareTileRegularMaterials clones theme base materials into regular, broken, occupied and
 * broken-occupied variants, plus a plain and an occupied material for each fixed icon texture.
 * SetUpMeshByType and ApplyTileTypeOpenSteal look up a source mesh by model name, have
 * TilesMeshCtrl produce a recolored copy, and write it into the renderer's MeshFilter. The public
 * constants are the shader property names these materials share.
 */
using System.Collections.Generic;
using System.Linq;

using BoardKings.Layouts;
using BoardKings.Layouts.Theme;
using BoardKings.Layouts.Tool;

using UnityEngine;

/// <summary>
/// Result of PrepareTileRegularMaterials; FixedMaterials and FixedMaterialsOccupied are parallel
/// arrays indexed the same way as the fixed icon textures in the config.
/// </summary>
public class TileMaterialsSet
{
    public Material Regular;
    public Material RegularBroken;
    public Material RegularOccupyed;
    public Material RegularBrokenOccupyed;
    public Material Transition;

    public Material[] FixedMaterials;
    public Material[] FixedMaterialsOccupied;
}

public class Skinner
{
    public const string BREAK_TEX = "_BreakTex";
    public const string OCCUPY_TEX = "_OccupyTex";
    public const string HEIGHLIGHT_VAL = "_HighlightPow";
    public const string BOARD_MASK = "_Mask";

    public const string FIXED_MAP_ICONS = "_Colors";

    const string MAT_NAME_REGULAR = "Tile_Regular";
    const string MAT_NAME_REGULAR_BROKEN = "Tile_Broken";
    const string MAT_NAME_REGULAR_OCCUPYED = "Tile_Occupyed";
    const string MAT_NAME_REGULAR_BROKEN_OCCUPYED = "Tile_Occupyed_Broken";


    public static Material PrepareBoarMaterial(ThemeBoardData themeData, Texture2D mask)
    {
        // A new material is built from the theme's shader and gets its properties copied, so
        // setting the mask here changes only the new material and not the theme's own.
        Material mat = new Material(themeData.Mat.shader);
        mat.CopyPropertiesFromMaterial(themeData.Mat);
        mat.SetTexture(BOARD_MASK, mask);

        return mat;
    }

    public static void SetHighlight(Renderer ren, float value)
    {
        // Renderer.material gives this renderer its own material instance on first access, so the
        // highlight value applies to this renderer only.
        ren.material.SetFloat(HEIGHLIGHT_VAL, value);
    }

    public static TileMaterialsSet PrepareTileRegularMaterials(ThemeTileData themeTileData, SO_TileConfigData ConfigData)
    {
        var transitionMat = new Material(ConfigData.Data.Materials.Transition.shader);
        transitionMat.CopyPropertiesFromMaterial(ConfigData.Data.Materials.Transition);

        var regShader = themeTileData.RegularBase.shader;
        TileMaterialsSet set = new TileMaterialsSet();

        Material mat_Reg = new Material(regShader);
        Material mat_broken = new Material(regShader);
        Material mat_occupyed = new Material(regShader);
        Material mat_broken_occupyed = new Material(regShader);

        mat_Reg.name = MAT_NAME_REGULAR;
        mat_broken.name = MAT_NAME_REGULAR_BROKEN;
        mat_occupyed.name = MAT_NAME_REGULAR_OCCUPYED;
        mat_broken_occupyed.name = MAT_NAME_REGULAR_BROKEN_OCCUPYED;

        // Only the regular material copies from the theme base; broken and occupied copy from it,
        // so all variants share its settings.
        mat_Reg.CopyPropertiesFromMaterial(themeTileData.RegularBase);

        mat_broken.CopyPropertiesFromMaterial(mat_Reg);
        mat_occupyed.CopyPropertiesFromMaterial(mat_Reg);

        // Only the first break variation is used for the broken material.
        mat_broken.SetTexture(BREAK_TEX, ConfigData.Data.BreakVariations.Variations[0]);
        mat_occupyed.SetTexture(OCCUPY_TEX, ConfigData.Data.Textures.Occupy);

        // Broken-occupied copies the broken material, break texture included, and then adds the
        // occupy texture, so it carries both.
        mat_broken_occupyed.CopyPropertiesFromMaterial(mat_broken);
        mat_broken_occupyed.SetTexture(OCCUPY_TEX, ConfigData.Data.Textures.Occupy);

        set.Regular = mat_Reg;
        set.RegularBroken = mat_broken;
        set.RegularOccupyed = mat_occupyed;
        set.RegularBrokenOccupyed = mat_broken_occupyed;
        set.Transition = transitionMat;

        var icons = ConfigData.Data.Textures.Fixed;

        set.FixedMaterials = new Material[icons.Count];
        set.FixedMaterialsOccupied = new Material[icons.Count];

        // Each icon gets two fresh materials from the theme's Fixed material that differ only in
        // the occupy texture; with two icons this builds four materials.
        for (int i = 0; i < icons.Count; i++)
        {
            var mat = new Material(themeTileData.Fixed.shader);
            mat.CopyPropertiesFromMaterial(themeTileData.Fixed);
            mat.SetTexture(FIXED_MAP_ICONS, icons[i]);
            set.FixedMaterials[i] = mat;

            var matOccupied = new Material(themeTileData.Fixed.shader);
            matOccupied.CopyPropertiesFromMaterial(themeTileData.Fixed);
            matOccupied.SetTexture(FIXED_MAP_ICONS, icons[i]);
            matOccupied.SetTexture(OCCUPY_TEX, ConfigData.Data.Textures.Occupy);
            set.FixedMaterialsOccupied[i] = matOccupied;
        }

        return set;
    }

    public static Mesh GetTileMeshSource(string modelName, List<GameObject> tileModels)
    {
        // The name must match an entry in tileModels, and that model must have a descendant named
        // Color_Map; inactive children count because GetComponentsInChildren is called with true.
        var tileModel = tileModels.Find(x => x.name == modelName);

        var childs = tileModel.GetComponentsInChildren<Transform>(true).ToList();
        var colorObj = childs.Find(x => x.name == "Color_Map").gameObject;

        // The shared mesh is returned as is; the regular and fixed paths copy it before changing
        // colors or UVs.
        return colorObj.GetComponent<MeshFilter>().sharedMesh;
    }

    public static void SetUpMeshByType(Renderer rend, TileType type, bool flipUv, string modelName, List<GameObject> tileModels)
    {
        var meshFilter = rend.GetComponent<MeshFilter>();
        var mesh = GetTileMeshSource(modelName, tileModels);

        if (meshFilter != null)
        {
            // Regular tiles get a position-based color, fixed tiles an alpha derived from their
            // type, and transition tiles the unmodified shared mesh; any other type leaves the
            // filter unchanged.
            if (type.IsRegular())
            {
                meshFilter.mesh = TilesMeshCtrl.SetRegularTile(
                   mesh,
                   flipUv,
                   rend.transform.position);
                return;
            }

            if (type.IsFixed())
            {
                meshFilter.mesh = TilesMeshCtrl.SetFixedTile(
                  mesh,
                  MeshHelper.TypeToAlpha(type),
                  flipUv);
                return;
            }

            if (type == TileType.Transition)
            {
                meshFilter.mesh = mesh;
                return;
            }
        }
    }

    public static void ApplyTileTypeOpenSteal(Renderer rend, bool flipUv, string modelName, List<GameObject> tileModels)
    {
        var meshFilter = rend.GetComponent<MeshFilter>();
        var mesh = GetTileMeshSource(modelName, tileModels);

        if (meshFilter != null)
        {
            // Same as the fixed branch of SetUpMeshByType, but the alpha comes from the open-steal
            // value instead of from a TileType.
            meshFilter.mesh = TilesMeshCtrl.SetFixedTile(
                mesh,
                MeshHelper.TypeToAlphaStealOpen(),
                flipUv);
        }
    }
}
