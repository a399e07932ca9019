/*
 * A serializable description of how one perk type looks: icon, name, amount format and extra-text
 * color. It comes with one shared default instance and a copy method. GetCopy returns a new object
 * with the same values, and the sprite reference is shared with the original.
 */
using System;
using UnityEngine;

namespace BoardKings.GUI.Shop
{
    [Serializable]
    public class PerksVisualSettings
    {

        public PerksType PerkType;
        public Sprite IconSprite;
        public string PerkName;
        public string AmountFormat;
        public Color ExtraTextColor;

        /// <summary>
        /// Its "{0}" format prints the amount unchanged. This single instance is returned to every
        /// caller of DefaultSettings, so any change made to it is seen everywhere.
        /// </summary>
        private static readonly PerksVisualSettings _defaultSetting = new PerksVisualSettings()
        {
            PerkType = PerksType.None,
            IconSprite = null,
            PerkName = string.Empty,
            AmountFormat = "{0}",
            ExtraTextColor = Color.white
        };

        public static PerksVisualSettings DefaultSettings
        {
            get
            {
                return _defaultSetting;
            }
        }

        public PerksVisualSettings GetCopy()
        {
            return new PerksVisualSettings()
            {
                PerkType = this.PerkType,
                IconSprite = this.IconSprite,
                PerkName = this.PerkName,
                AmountFormat = this.AmountFormat,
                ExtraTextColor = new Color(this.ExtraTextColor.r, this.ExtraTextColor.g, this.ExtraTextColor.b, this.ExtraTextColor.a),
            };
        }
    }
}
