/*
 * Builds the Appearance_Change event from the chosen theme, dice and avatar, turning enums into
 * strings and sending unset optional values as null. JsonProperty renames the three ids to
 * ThemeID, DiceID and AvatarID in the JSON.
 */
using System.ComponentModel;
using BoardKings.Player;
using BoardKings.Themes;
using Newtonsoft.Json;

namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventAppearanceChange : BaseBKAnalyticsSessionEvent
    {
        /// <summary>
        /// DefaultValue(null) marks null as the default, which Json.NET uses to omit the field when
        /// its settings ignore default values.
        /// </summary>
        [DefaultValue(null)]
        [JsonProperty("ThemeID")]
        public string ThemeId;

        [DefaultValue(null)]
        [JsonProperty("DiceID")]
        public string DiceId;

        [DefaultValue(null)]
        [JsonProperty("AvatarID")]
        public string AvatarId;

        [DefaultValue(null)]
        public string AvatarType;

        [DefaultValue(null)]
        public int? AvatarSize;

        [DefaultValue(null)]
        public string AvatarTheme;

        [DefaultValue(null)]
        public string AvatarRarity;

        public string TriggeredBy;

        public BKAnalyticsEventAppearanceChange(string themeName, string diceName, string avatarName,
            AvatarType? avatarType, AvatarSizeType? avatarSize, string avatarTheme, IdolRarityType? avatarRarity,
            ChangeAppearanceSourceType triggeredBy)
            : base("Appearance_Change")
        {
            ThemeId = themeName;
            DiceId = diceName;
            AvatarId = avatarName;
            AvatarType = avatarType.HasValue ? avatarType.Value.ToString() : null;
            // The size is sent as a number through a byte cast, while type and rarity are sent as
            // enum names.
            AvatarSize = avatarSize.HasValue ? (int)(byte)avatarSize.Value : (int?)null;
            AvatarTheme = avatarTheme;
            AvatarRarity = avatarRarity.HasValue ? avatarRarity.ToString() : null;
            TriggeredBy = triggeredBy.ToString();
        }
    }
}
