/*
 * Exposes the Unity parts of a layout box: animator, unlit theme renderers, label, outline, logo
 * and root object.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.Board
{
    public interface ILayoutBox
    {
        Animator Animator { get; }
        MeshRenderer[] UnlitThemeRenderers { get; }
        Text LayoutLabel { get; }
        Outline LayoutOutline { get; }
        SpriteRenderer Logo { get; }
        GameObject GameObject { get; }
    }
}
