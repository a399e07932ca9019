/*
 * Layer name constants; EFFECTS names the "Inventory3DItem" layer.
 */
using UnityEngine;

namespace BoardKings.Global
{
    public class BKLayers
    {
        public const string ALTERNATIVE_UI = "AlternativeUI";
        public const string UI = "UI";
        public const string EFFECTS = "Inventory3DItem";
    }
}
