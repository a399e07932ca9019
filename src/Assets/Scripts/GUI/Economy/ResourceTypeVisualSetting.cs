/*
 * A serializable record of one resource type's colors and icons, plus a shared white fallback.
 */
using BoardKings.GUI.ResourceChangeIndicator;
using System;
using UnityEngine;

namespace BoardKings.GUI.Economy {

    /// <summary>
    /// Object for resource visuals mapping.
    /// </summary>
    [Serializable]
    public class ResourceTypeVisualSetting {

        public ResourceType ResourceType;
        public Color MainColor;
        public Color LightColor;
        public Color DarkColor;
        public Color ShadowColor;
        public Sprite Icon;
        public Sprite FlatIcon;

        /// <summary>
        /// A single fallback instance shared by every caller, so changing it affects all users; its
        /// type is Unknown and its Icon and FlatIcon are null.
        /// </summary>
        private static ResourceTypeVisualSetting _defaultWhitSetting = new ResourceTypeVisualSetting {
            ResourceType = ResourceType.Unknown,
            MainColor = Color.white,
            DarkColor = Color.gray,
            LightColor = Color.white,
            ShadowColor = Color.black,
        };

        public static ResourceTypeVisualSetting DefaultWhite {
            get {
                return _defaultWhitSetting;
            }
        }
    }
}
