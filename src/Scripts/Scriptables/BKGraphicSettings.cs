/*
 * Gives static access to graphic settings from a ScriptableBKGraphicSettings asset loaded from
 * Resources at "GraphicSettings". Settings loads the asset once and caches its GraphicData;
 * SettingsAsset calls Resources.Load on every access.
 */
using UnityEngine;

namespace BoardKings.Scriptables
{ 
    public class BKGraphicSettings
    {
        const string _loadPath = "GraphicSettings";

        static BKGraphicData _settings;

        public static BKGraphicData Settings
        {
            get
            {
                if (_settings == null)
                    _settings = Resources.Load<ScriptableBKGraphicSettings>(_loadPath).GraphicData;

                return _settings;
            }
        }

        public static ScriptableBKGraphicSettings SettingsAsset
        {
            get
            {
                return Resources.Load<ScriptableBKGraphicSettings>(_loadPath);
            }
        }
    }
}
