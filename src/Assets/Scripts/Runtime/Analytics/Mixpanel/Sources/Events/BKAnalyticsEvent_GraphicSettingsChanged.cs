/*
 * Session event named Graphics_Settings_Changed that carries the chosen quality setting as an enum
 * value. The neighbouring events store their enums as name strings instead.
 */
using BoardKings.Services;

namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventGraphicSettingsChanged : BaseBKAnalyticsSessionEvent
    {
        public BKAnalyticsEventGraphicSettingsChanged(QualitySettingType qualitySettingType) :
            base("Graphics_Settings_Changed")
        {
            QualitySettingType = qualitySettingType;
        }

        public QualitySettingType QualitySettingType { get; private set; }
    }
}
