/*
 * Ties the buy-over-cap popup view to the shared confirm mediator by supplying its view, popup
 * type and logging prefix; it adds no handlers of its own.
 */
using UnityEngine;
using BoardKings;

using BoardKings.GUI.Popup;
using BoardKings.Landmarks;

namespace BoardKings.GUI.Popup
{
    public class PopupBuyOverCapMediator : BasePopupConfirmMediator
    {
        /// <summary>
        /// Returned as LoggerPrefix to the base confirm mediator.
        /// </summary>
        const string LOGGER_PREFIX = "BuyOverCap Popup";

        //---------------------------------------------------------------------
        // Class Variables
        //---------------------------------------------------------------------
        [Inject]
        public PopupBuyOverCapView PopupView { get; set; }

        [Inject]
        public ILandmarkService LandmarkService { get; set; } 

        //---------------------------------------------------------------------
        // Unity and View functions
        //---------------------------------------------------------------------
        protected override PopupView MediatedBasePopupView
        {
            get { return PopupView; }
        }

        protected override PopupType PopupType
        {
            get { return PopupType.BuyOverCap; }
        }

        protected override string LoggerPrefix
        {
            get { return LOGGER_PREFIX; }
        }
    }
}
