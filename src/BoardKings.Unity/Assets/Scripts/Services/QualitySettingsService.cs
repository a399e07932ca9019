/*
 * Applies the graphics quality level and scales the render resolution by a ratio per level,
 * announcing each change on QualityChangedSignal.
 */
using System.Collections.Generic;
using strange.extensions.signal.impl;
using UnityEngine;

namespace BoardKings.Services
{
    /// <summary>
    /// Applies the graphics quality level and scales the render resolution to match it.
    /// It is not a business service. It only offers optimizations in terms of performance, not gameplay.
    /// </summary>
    public class QualitySettingsService : IQualitySettingsService
    {
        private int _screenHeight;
        private float _aspectRatio;
        /// <summary>
        /// Static, so the ratio last applied is shared by all instances and survives re-creation;
        /// it starts at 1 (full size).
        /// </summary>
        private static float _currentResolutionRatio = 1f;
        
        /// <summary>
        /// Fast renders at half height; Good and Fantastic render at full size. Quality levels
        /// without an entry make the indexer throw KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<QualitySettingType, float> _qualityResolutionDictionary = new Dictionary<QualitySettingType, float>
        {
            {QualitySettingType.Fast, 0.5f},
            {QualitySettingType.Good, 1f},
            {QualitySettingType.Fantastic, 1f}
        };
        
        private Signal<QualitySettingType> _qualityChangedSignal = new Signal<QualitySettingType>();
        
        public Signal<QualitySettingType> QualityChangedSignal => _qualityChangedSignal;

        [PostConstruct]
        public void PostConstruct()
        {
            _aspectRatio = (float)Screen.width / (float)Screen.height;
            // Dividing by the ratio already applied recovers the full screen height; e.g. a 540 px
            // screen after a 0.5 ratio gives 1080.
            _screenHeight = (int)(Screen.height / _currentResolutionRatio);

            var resolutionRatio = _qualityResolutionDictionary[CurrentQualitySetting];
            
            SetResolution(resolutionRatio);
        }

        public QualitySettingType CurrentQualitySetting
        {
            get { return (QualitySettingType) QualitySettings.GetQualityLevel(); }
            set
            {
                // The level is set first, so the ratio and the dispatched value both come from the
                // new level.
                QualitySettings.SetQualityLevel((int)value, true);
                SetResolution(_qualityResolutionDictionary[CurrentQualitySetting]);
                
                QualityChangedSignal.Dispatch(CurrentQualitySetting);
            }
        }

        private void SetResolution(float resolutionRatio)
        {
            // Equal ratios skip the resize, e.g. Good to Fantastic (both 1) keeps the current
            // resolution.
            if (resolutionRatio == _currentResolutionRatio)
            {
                return;
            }
            
            // Example: full height 1080 at ratio 0.5 gives 540, and a 16:9 aspect then gives a
            // width of 960.
            var resolutionHeight = Mathf.RoundToInt(resolutionRatio * _screenHeight);
            var resolutionWidth = Mathf.RoundToInt(_aspectRatio * resolutionHeight);
            
            Screen.SetResolution(resolutionWidth, resolutionHeight, true);

            _currentResolutionRatio = resolutionRatio;
        }
    }
}
