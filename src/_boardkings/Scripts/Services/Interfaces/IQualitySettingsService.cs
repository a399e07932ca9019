/*
 * Holds a settable quality level and a signal carrying the new level.
 */
using strange.extensions.signal.impl;

namespace BoardKings.Services
{
    public interface IQualitySettingsService
    {
        QualitySettingType CurrentQualitySetting { get; set; }
        Signal<QualitySettingType> QualityChangedSignal { get; }
    }

    /// <summary>
    /// Explicit values 0 to 2 order the levels from Fast to Fantastic.
    /// </summary>
    public enum QualitySettingType
    {
        Fast   = 0,
        Good   = 1,
        Fantastic = 2
    }
}
