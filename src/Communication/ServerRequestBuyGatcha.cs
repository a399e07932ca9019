/*
 * Request body for buying a gatcha box, carrying only a BuyToken string like the one held by
 * BaseGatchaData. The remaining fields come from BaseServerRequest.
 */
using System;
using BoardKings.Game.Communication;
using BoardKings.Gatcha;
using BoardKings.GUI.InventoryPanel;
using BoardKings.Player;
using UnityEngine;
using Object = UnityEngine.Object;

namespace BoardKings.Gatcha.Communication
{
    public class ServerRequestBuyGatcha : BaseServerRequest
    {
        #region Fields

        #endregion
	
        //==================================================================================================================

        #region Properties
        public string BuyToken { get; set; }

        #endregion

        //==================================================================================================================

        #region Methods

        #endregion
    }
}
