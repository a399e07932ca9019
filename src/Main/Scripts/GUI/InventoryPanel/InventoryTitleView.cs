/*
 * Material-availability element that adds nothing, so it uses its base's avatar theme strategy.
 */
using BoardKings.Themes.Data;
using BoardKings.Utils;
using UnityEngine;

namespace BoardKings.GUI.InventoryPanel
{
    public class InventoryTitleView : InventoryMaterialAvailabilityElement
    {
    }
}
