/*
 * Stores a ToolDefinitionTile reference in a public field set in the editor.
 */
using UnityEngine;

namespace BoardKings.Layouts.Tool
{
    public class HelperRedirectFocus : MonoBehaviour
    {
        public ToolDefinitionTile Tile;
    }
}
