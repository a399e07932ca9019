using System.Collections.Generic;
using BoardKings.Economy;
using BoardKings.GUI.Base;
using BoardKings.GUI.ResourceChangeIndicator;
using BoardKings.Utils;
using UnityEngine;

namespace BoardKings.GUI.Economy
{
    public class ResourceTypeAmountView : BaseIconLabelView
    {
        [Header("Colors"), SerializeField]
        private ResourcesPalateSO _resourcesPalate;
        [HideInInspector]
        public bool LockColors;

        /// <summary>
        /// Keys as main part.
        /// </summary>
        [HideInInspector]
        public ResourceType ResourceType = ResourceType.Keys;

        public virtual bool Draw(BKResource resource, bool isFlat, Color? flatIconColor = null, bool isAddition = false) {
            BKResourcePart part = resource.MainResourcePart();
            return Draw(resource, part.Type, isFlat, flatIconColor, isAddition);
        }

        /// <summary>
        /// Draw for a given resource, type.
        /// </summary>
        /// <param name="resource">Resource.</param>
        /// <param name="type">Type.</param>
        /// <param name="isFlat">If set to <c>true</c> is flat.</param>
        /// <param name="flatIconColor">Flat icon color.</param>
        /// <param name="isAddition">If set to <c>true</c> is addition.</param>
        public virtual bool Draw(BKResource resource, ResourceType type, bool isFlat = false, Color? flatIconColor = null, bool isAddition = false) {
            Dictionary<ResourceType, BKResourcePart> parts = resource.ToPartsMap();
            BKResourcePart part = BKResourcePart.Zero;
            parts.TryGetValue(type, out part);

            string amountText = StringFormattingUtils.GetCommaShortFormatCash(part.Amount, 9999L, 3);
            return Draw(part.Type, amountText, isFlat, flatIconColor, isAddition);
        }

        /// <summary>
        /// Draw a resource label by resource type and amount text.
        /// </summary>
        /// <param name="resourceType">Resource type.</param>
        /// <param name="amountText">Amount text.</param>
        /// <param name="isFlat">If set to <c>true</c> is flat.</param>
        /// <param name="flatIconColor">Flat icon color.</param>
        /// <param name="isAddition">If set to <c>true</c> is addition.</param>
        public virtual bool Draw(ResourceType resourceType, string amountText, bool isFlat = false, Color? flatIconColor = null, bool isAddition = false) {
            ResourceTypeVisualSetting visualSetting = VisualSettingForResourceType(resourceType);
            string amount = isAddition ? StringFormattingUtils.GetAdditionCurrencyText(amountText) : amountText;
            Label = amount;
            SetIconSprite(isFlat ? visualSetting.FlatIcon : visualSetting.Icon);
            if (LockColors) {
                return visualSetting != ResourceTypeVisualSetting.DefaultWhite && resourceType != ResourceType.Unknown;
            }
            SetIconColor(isFlat ? flatIconColor ?? Color.white : Color.white);
            LabelColor = visualSetting.MainColor;

            return visualSetting != ResourceTypeVisualSetting.DefaultWhite && resourceType != ResourceType.Unknown;
        }

        public ResourceTypeVisualSetting VisualSettingForResourceType(ResourceType resourceType) {
            ResourceTypeVisualSetting visualSetting;
            if (!_resourcesPalate.VisualSettingsMap.TryGetValue(resourceType, out visualSetting)) {
                visualSetting = ResourceTypeVisualSetting.DefaultWhite;
            }

            return visualSetting;
        }
    }
}
