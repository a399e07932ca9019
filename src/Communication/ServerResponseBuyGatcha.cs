/*
 * Response to a gatcha purchase, extending the base player-resource response. It carries an
 * optional unlocked dice value, the granted avatar, a box list, the purchased box, an optional new
 * cop position and a vending machine id.
 */
using System.Collections.Generic;
using BoardKings.Game.Communication;
using BoardKings.Player;

namespace BoardKings.Gatcha.Communication
{
	public class ServerResponseBuyGatcha : BaseServerPlayerResourceResponse
	{
		#region Fields

		#endregion
	
		//==================================================================================================================
	
		#region Properties

		public byte?					UnlockedDice														{ get; set; }

		public AvatarData				Avatar																{ get; set; }

		/// <summary>
		/// Box list typed as BaseGatchaData, the same shape used for box type, price and buy token
		/// elsewhere.
		/// </summary>
		public List<BaseGatchaData>		VendingMachineBoxes													{ get; set; }

		public GatchaData				PurchasedBox														{ get; set; }

		public byte?					NewCopPosition														{ get; set; }

		public string					VendingMachineId													{ get; set; }
		
		#endregion
	    
		//==================================================================================================================
	
		#region Methods
		#endregion
	}
}
