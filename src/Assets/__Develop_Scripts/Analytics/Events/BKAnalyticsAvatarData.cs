/*
 * Collects an avatar's id, name, type, size, rarity and theme for analytics events, looking up
 * names and themes in inventory data. One constructor starts from an avatar id and the other from
 * an AvatarData already in hand; both fill the same properties.
 */
using BoardKings.Inventory;
using BoardKings.Player;

namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsAvatarData
    {
        public BKAnalyticsAvatarData(IInventoryData inventoryData, int avatarId)
        {
            AvatarId = avatarId;
            AvatarName = inventoryData.GetAvatarName(avatarId);
            AvatarData data = inventoryData.GetAvatarById(avatarId);
            // The stored numeric avatar type is cast to the AvatarType enum.
            AvatarType = (AvatarType)data.AvatarType;
            AvatarSize = data.AvatarSize;
            AvatarThemeId = inventoryData.GetAvatarTheme(avatarId).ThemeId;
            AvatarThemeName = inventoryData.GetAvatarTheme(avatarId).ThemeName;
            AvatarRarity = data.Rarity;
        }

        public BKAnalyticsAvatarData( IInventoryData inventoryData, AvatarData avatarData )
        {
            AvatarId = avatarData.AvatarId;
            AvatarName = inventoryData.GetAvatarName( AvatarId );
            AvatarType = (Player.AvatarType)avatarData.AvatarType;
            AvatarSize = avatarData.AvatarSize;
            Themes.ContentData.ThemeData avatarTheme = inventoryData.GetAvatarTheme(AvatarId);
            AvatarThemeId = avatarTheme.ThemeId;
            AvatarThemeName = avatarTheme.ThemeName;
            // Rarity is looked up again by id rather than taken from the passed avatarData.
            AvatarRarity = inventoryData.GetAvatarById( AvatarId ).Rarity;
        }

        public int AvatarId { get; set; }

        public string AvatarName { get; set; }

        public AvatarType AvatarType { get; set; }

        public int AvatarSize { get; set; }

        public IdolRarityType AvatarRarity { get; set; }

        public int AvatarThemeId { get; set; }

        public string AvatarThemeName { get; set; }
    }
}
