/*
 * Component that links a glue object to its ToolGlueItem controller.
 */
using BoardKings.Layouts.Definitions;
using UnityEngine;

namespace BoardKings.Layouts.Tool
{
    public class ToolDefinitionGlue : MonoBehaviour
    {
        public ToolGlueItem Controller;
    }
}
