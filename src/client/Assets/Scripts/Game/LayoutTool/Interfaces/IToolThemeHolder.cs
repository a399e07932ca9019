/*
 * Contract for objects that hold a ToolThemeHolder, expose their GameObject and apply the held
 * theme through SetTheme.
 */
using UnityEngine;

namespace BoardKings.Layouts.Tool
{
    public interface IToolThemeHolder
    {
        ToolThemeHolder ThemeHolder { get; set; }
        GameObject Go { get; }
        void SetTheme();
    }
}
