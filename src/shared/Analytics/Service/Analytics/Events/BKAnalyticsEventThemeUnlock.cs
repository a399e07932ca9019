/*
 * Theme_Unlock analytics event naming the unlocked theme and two other themes passed by the
 * caller. JsonProperty attributes rename the fields to ThemeID, ThemeID2 and ThemeID3 in the JSON
 * output, and the second and third may be null.
 */
using Newtonsoft.Json;
using System.ComponentModel;

namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventThemeUnlock : BaseBKAnalyticsSessionEvent
    {
        #region Properties

        [JsonProperty("ThemeID")]
        public string ThemeId;
        [JsonProperty("ThemeID2"), DefaultValue(null)]
        public string ThemeId2;
        [JsonProperty("ThemeID3"), DefaultValue(null)]
        public string ThemeId3;
        #endregion

        #region Constructor

        public BKAnalyticsEventThemeUnlock(string unlockedThemeId, string unselectedTheme, string otherUnselectedTheme) : base("Theme_Unlock")
        {
            this.ThemeId = unlockedThemeId;
            this.ThemeId2 = unselectedTheme;
            this.ThemeId3 = otherUnselectedTheme;
        }
        #endregion
    }
}
