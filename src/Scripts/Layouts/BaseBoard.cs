/*
 * Builds a layout's board model and paints it with the theme's board material. InitModel must run
 * before SetTheme, because the material is prepared from the Mask stored by InitModel.
 * TrySetIgnoreChannelsValues then sets the theme's mask channels on the renderer's current shared
 * material.
 */
using System.Collections.Generic;
using BoardKings.Layouts.Definitions;
using BoardKings.Layouts.Theme;
using UnityEngine;

namespace BoardKings.Layouts
{
    /// <summary>
    /// A layout's board: the board model of the layout, painted with the theme's board material through the layout's mask
    /// </summary>
    public class BaseBoard : MonoBehaviour
    {
        private const string IGNORE_CHANNELS = "_IgnoreChannels";

        public Texture2D Mask;
        public GameObject BoardModel;
        public Renderer BodyRenderer;

        protected Material _boardMaterial;
        protected string _themeName;
        protected List<BoardMaterialValues> _perThemeValues;

        /// <summary>
        /// Null data leaves the current board as it is. Otherwise the mask and per-theme values are
        /// replaced, and the old model is destroyed at once before the new one is built.
        /// </summary>
        public virtual void InitModel(BoardLayoutData data)
        {
            if (data == null)
            {
                return;
            }

            Mask = data.Mask;
            _perThemeValues = data.PerThemeValues;

            if (BoardModel != null)
            {
                DestroyImmediate(BoardModel);
            }

            if (data.Board != null)
            {
                BoardModel = Instantiate(data.Board, transform);
                BodyRenderer = BoardModel.GetComponentInChildren<Renderer>();
            }
        }

        public void SetTheme(ThemeBoardData themeData)
        {
            if (themeData == null || themeData.Mat == null)
            {
                return;
            }

            // The result depends on Mask, so a theme set before InitModel uses whatever mask was
            // there then.
            _boardMaterial = Skinner.PrepareBoarMaterial(themeData, Mask);

            if (BodyRenderer != null)
            {
                // Assigns the shared material, which is the same object that
                // TrySetIgnoreChannelsValues changes later.
                BodyRenderer.sharedMaterial = _boardMaterial;
            }
        }

        /// <summary>
        /// Changes the shared material, so every renderer using it is affected. Only the first
        /// entry whose name matches counts, and with no match the previous value stays.
        /// </summary>
        public void TrySetIgnoreChannelsValues(string themeName, List<BoardMaterialValues> values)
        {
            if (BodyRenderer == null || BodyRenderer.sharedMaterial == null || values == null)
            {
                return;
            }

            var themeValues = values.Find(x => x != null && x.ThemeName == themeName);
            if (themeValues != null)
            {
                BodyRenderer.sharedMaterial.SetVector(IGNORE_CHANNELS, themeValues.IgnoreChannels);
            }
        }
    }
}
