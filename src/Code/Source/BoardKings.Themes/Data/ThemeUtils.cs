/*
 * Swaps materials on the renderers under a GameObject, inactive ones included, to apply or clear
 * board, dependency, dice and player skins. Every public method goes through Apply, which takes a
 * pick function that gives the material and an optional select filter. Board and fixed materials
 * are picked by the renderer's name prefix, while dice and player skins give one material to every
 * renderer the filter accepts. The Clean methods pick null, so the renderers they select end with
 * no shared material. ApplyFixedMapSkin fills a FixedMaterialsData from Resources, and
 * ChangeDependencySkin then reads that object.
 */
using System;
using BoardKings.Utils.ThemeStrategies;
using UnityEngine;

namespace BoardKings.Themes.Data
{
    // Skins models: a renderer's name tells which of a theme's materials it takes
    // ("ColorMap...", "Unlit...", "Matcap_Glass...", as the building damage driver reads them).
    public static class ThemeUtils
    {
        /// <summary>
        /// Path inside a Resources folder; Resources.Load gives null for a material not found
        /// there, and ChangeDependencySkin then leaves the matching renderers as they were.
        /// </summary>
        private const string FIXED_MATERIALS_FOLDER = "Fixed/Materials/";

        /// <summary>
        /// A null skin changes nothing; without a select filter, a renderer whose name matches none
        /// of GetBoardMaterial's prefixes keeps its material.
        /// </summary>
        public static void ChangeBoardSkin(this GameObject target, IBoardSkinData skin)
        {
            if (skin != null)
            {
                Apply(target, renderer => GetBoardMaterial(renderer.name, skin));
            }
        }

        /// <summary>
        /// Only renderers with a board prefix are cleared, and their shared material is set to
        /// null.
        /// </summary>
        public static void CleanBoardSkin(this GameObject target)
        {
            Apply(target, renderer => null, renderer => IsBoardSkinned(renderer.name));
        }

        /// <summary>
        /// No filter is given, so a renderer with no fixed prefix, or whose fixed material is null,
        /// keeps its material.
        /// </summary>
        public static void ChangeDependencySkin(this GameObject target, FixedMaterialsData fixedMaterials)
        {
            Apply(target, renderer => GetFixedMaterial(renderer.name, fixedMaterials));
        }

        /// <summary>
        /// Overwrites all five fields of the given object; a null argument throws on the first
        /// assignment.
        /// </summary>
        public static void ApplyFixedMapSkin(FixedMaterialsData fixedMaterials)
        {
            fixedMaterials.FixedMap = Resources.Load<Material>(FIXED_MATERIALS_FOLDER + "Fixed_ColorMap");
            fixedMaterials.FixedMatcapGlass = Resources.Load<Material>(FIXED_MATERIALS_FOLDER + "Fixed_Matcap_Glass");
            fixedMaterials.FixedMatcapMetal = Resources.Load<Material>(FIXED_MATERIALS_FOLDER + "Fixed_Matcap_Metal");
            fixedMaterials.FixedMatcapGold = Resources.Load<Material>(FIXED_MATERIALS_FOLDER + "Fixed_Matcap_Gold");
            fixedMaterials.FixedTransparentGlass = Resources.Load<Material>(FIXED_MATERIALS_FOLDER + "Fixed_Transparent_Glass");
        }

        /// <summary>
        /// Renderers whose name starts with diceName and that carry no ParticleSystem get
        /// DiceSkinMap; a null skin clears them, because the filter path writes null as it is.
        /// </summary>
        public static void ChangeDiceSkin(this GameObject target, IDiceSkinAssets skin, string diceName)
        {
            ApplyToDice(target, diceName, false, skin == null ? null : skin.DiceSkinMap);
        }

        public static void CleanDiceSkin(this GameObject target, string diceName)
        {
            ApplyToDice(target, diceName, false, null);
        }

        /// <summary>
        /// Same selection as ChangeDiceSkin, but only renderers that have a ParticleSystem on their
        /// GameObject.
        /// </summary>
        public static void ChangeDiceParticleSkin(this GameObject target, IDiceSkinAssets skin, string diceName)
        {
            ApplyToDice(target, diceName, true, skin == null ? null : skin.DiceSkinMap);
        }

        public static void CleanDiceParticleSkin(this GameObject target, string diceName)
        {
            ApplyToDice(target, diceName, true, null);
        }

        /// <summary>
        /// IsNameValid sees names lowercased with the invariant culture; every renderer it accepts
        /// gets PlayerSkinMap, even a null one, while a null skin changes nothing.
        /// </summary>
        public static void ChangeSkin(this GameObject target, IPlayerSkinAssets skin, IThemeStrategy<IPlayerSkinAssets> strategy)
        {
            if (skin != null)
            {
                Apply(target, renderer => skin.PlayerSkinMap, renderer => strategy.IsNameValid(renderer.name.ToLowerInvariant()));
            }
        }

        /// <summary>
        /// There is no skin to check here, so this always runs and sets the accepted renderers to
        /// null.
        /// </summary>
        public static void CleanSkin(this GameObject target, IThemeStrategy<IPlayerSkinAssets> strategy)
        {
            Apply(target, renderer => null, renderer => strategy.IsNameValid(renderer.name.ToLowerInvariant()));
        }

        // gives each selected renderer the material picked for it; a renderer with nothing picked keeps its own
        private static void Apply(GameObject target, Func<Renderer, Material> pick, Func<Renderer, bool> select = null)
        {
            // Unity's overloaded == also treats a destroyed GameObject as null, so that case is
            // skipped too.
            if (target == null)
            {
                return;
            }

            // The true argument includes inactive children, so hidden parts of a model are skinned
            // as well.
            foreach (Renderer renderer in target.GetComponentsInChildren<Renderer>(true))
            {
                // Without a filter, a null pick leaves the renderer's current material in place.
                if (select == null)
                {
                    Material material = pick(renderer);
                    if (material != null)
                    {
                        renderer.sharedMaterial = material;
                    }
                }
                else if (select(renderer))
                {
                    // With a filter, the pick is written even when it is null; the Clean methods
                    // depend on this to clear materials.
                    renderer.sharedMaterial = pick(renderer);
                }
            }
        }

        /// <summary>
        /// A null or empty diceName skips the call, since every name starts with the empty string
        /// and would otherwise match.
        /// </summary>
        private static void ApplyToDice(GameObject target, string diceName, bool particles, Material material)
        {
            if (!string.IsNullOrEmpty(diceName))
            {
                // The prefix match ignores case; the particles flag splits renderers into those
                // with and without a ParticleSystem, so one call changes only one of the two
                // groups.
                Apply(target, renderer => material, renderer => renderer.name.StartsWith(diceName, StringComparison.OrdinalIgnoreCase)
                                                                && (renderer.GetComponent<ParticleSystem>() != null) == particles);
            }
        }

        /// <summary>
        /// Uses the same prefixes GetBoardMaterial maps; this StartsWith overload is case-sensitive
        /// and culture-sensitive. Plain "ColorMap" also covers the ColorMap_Diffuse and
        /// ColorMap_Unlit cases.
        /// </summary>
        private static bool IsBoardSkinned(string name)
        {
            return name.StartsWith("ColorMap") || name.StartsWith("Unlit") || name.StartsWith("Matcap_Glass") || name.StartsWith("Matcap_LM_Glass");
        }

        /// <summary>
        /// Order matters: the longer ColorMap_ prefixes are tested before plain ColorMap, which
        /// would otherwise catch them; e.g. "ColorMap_Unlit_Roof" gets ColorMapUnlit, while
        /// "ColorMap_Roof" gets ColorMap.
        /// </summary>
        private static Material GetBoardMaterial(string name, IBoardSkinData skin)
        {
            if (name.StartsWith("ColorMap_Diffuse"))
            {
                return skin.ColorMapDiffuse;
            }

            if (name.StartsWith("ColorMap_Unlit"))
            {
                return skin.ColorMapUnlit;
            }

            if (name.StartsWith("ColorMap"))
            {
                return skin.ColorMap;
            }

            if (name.StartsWith("Unlit"))
            {
                return skin.Unlit;
            }

            return name.StartsWith("Matcap_Glass") || name.StartsWith("Matcap_LM_Glass") ? skin.MatcapGlass : null;
        }

        /// <summary>
        /// Both glass prefixes share FixedMatcapGlass; a name that matches nothing returns null,
        /// and the unfiltered Apply then keeps that renderer's material.
        /// </summary>
        private static Material GetFixedMaterial(string name, FixedMaterialsData fixedMaterials)
        {
            if (name.StartsWith("ColorMap"))
            {
                return fixedMaterials.FixedMap;
            }

            if (name.StartsWith("Matcap_Glass") || name.StartsWith("Matcap_LM_Glass"))
            {
                return fixedMaterials.FixedMatcapGlass;
            }

            if (name.StartsWith("Matcap_Metal"))
            {
                return fixedMaterials.FixedMatcapMetal;
            }

            if (name.StartsWith("Matcap_Gold"))
            {
                return fixedMaterials.FixedMatcapGold;
            }

            return name.StartsWith("Transparent_Glass") ? fixedMaterials.FixedTransparentGlass : null;
        }
    }
}
