/*
 * Mediates the breaking-changes popup, whose only configured action is the update button. Clicking
 * it reports the popup as closed, opens the platform's store page and quits the application
 * without closing the popup. The opened event comes from the reporting base class.
 */
using BoardKings.Analytics;
using BoardKings.Analytics.Events;
using BoardKings.Utils;
using MideRel.Configuration.Interfaces;
using UnityEngine;

namespace BoardKings.GUI.Popup
{
    public class PopupBreakingChangesMediator : BaseReportingPopupMediator
    {
        private const string UPDATE_BUTTON_NAME = "updateButton";

        [Inject]
        public PopupBreakingChangesView MediatedPopupView { get; set; }

        [Inject]
        public IConfigurationManager ConfigurationManager { get; private set; }
        
        [Inject]
        public IStoreUrlUtility StoreUrlUtil { get; set; }

        protected override PopupType PopupType
        {
            get
            {
                return PopupType.BreakingChanges;
            }
        }

        protected override PopupView MediatedBasePopupView
        {
            get
            {
                return MediatedPopupView;
            }
        }

        protected override void OnInitialize()
        {
            PopupConfig config = new PopupConfig();
            config.SetOnClick(UPDATE_BUTTON_NAME, OnUpdateClicked);
            config.ApplyToPopup(MediatedPopupView);
        }

        private void OnUpdateClicked()
        {
            //Close only for analytics (because the game is closing it doesn't make sense to actually close the popup)
            ReportClosed(PopupActionType.Closed);
            // Reporting comes before OpenURL and Quit because Quit ends the application. The URL
            // comes from the injected store URL utility for the current platform.
            string url = StoreUrlUtil.GetPlatformStoreUrl();
            Application.OpenURL(url);
            Application.Quit();
        }
    }
}
