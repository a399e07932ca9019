/*
 * Analytics event named Popup_Opened. It records which popup type was shown, stored as the enum's
 * name, plus an optional trigger string the caller can set after construction.
 */
using BoardKings.GUI.Popup;
using Newtonsoft.Json;
using System.ComponentModel;
using UnityEngine;

namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventPopupOpened : BaseBKAnalyticsSessionEvent
    {
        #region Properties

        public string PopupType { get; private set; }

        [DefaultValue(null)]
        public string TriggeredBy { get; set; }
        #endregion

        #region Constructor

        public BKAnalyticsEventPopupOpened(PopupType popupType) : base("Popup_Opened")
        {
            this.PopupType = popupType.ToString();
        }
        #endregion
    }
}
