/*
 * Keeps the tool's current theme and its board skin data. The LoadTheme overloads turn a name (via
 * Enum.Parse, which throws on an unknown name) or an integer cast into a ThemeType and store it in
 * Theme. GetCurrentTheme runs InvalidateTheme first, which reloads only when Data is null.
 */
using BoardKings.Themes.Data;

using System;

using UnityEngine;

namespace BoardKings.Layouts.Tool
{
    public class ToolThemeHolder : MonoBehaviour
    {
        public BoardSkinData Data;
        public ThemeType Theme;

        public GameObject OuterGlue;
        public int BoardSizeIndex;

        public void LoadTheme(ThemeType theme)
        {
            Theme = theme;
        }

        public void LoadTheme(string themeName)
        {
            Theme = (ThemeType)Enum.Parse(typeof(ThemeType), themeName);

            LoadTheme(Theme);
        }

        public void LoadTheme(int index)
        {
            // The integer is cast without a range check, so a value outside the enum is still
            // stored.
            Theme = (ThemeType)index;

            LoadTheme(Theme);
        }

        public void RefreshTheme()
        {
            LoadTheme(Theme);
        }

        public BoardSkinData GetCurrentTheme()
        {
            InvalidateTheme();

            return Data;
        }

        public void InvalidateTheme()
        {
            if (Data == null)
            {
                LoadTheme(Theme);
            }
        }
    }
}
