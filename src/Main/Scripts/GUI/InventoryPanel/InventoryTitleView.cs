using BoardKings.Themes.Data;
using BoardKings.Utils;
using BoardKings.Utils.ThemeStrategies;
using UnityEngine;

namespace BoardKings.GUI.InventoryPanel
{
    public class InventoryTitleView : InventoryMaterialAvailabilityElement
    {
    }
}
