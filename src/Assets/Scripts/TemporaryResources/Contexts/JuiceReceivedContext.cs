/*
 * Holds the amount of juice received, an optional source position, and the shop purchase context
 * that produced it.
 */
using BoardKings.GUI.Shop.Communication.Signals;
using UnityEngine;

namespace BoardKings.TemporaryResources.Contexts
{
	public class JuiceReceivedContext
	{

		public int JuiceReceived { get; set; }




		/// <summary>
		/// Nullable, so a receipt can carry no world position at all.
		/// </summary>
		public Vector3? JuiceSource { get; set; }



		public ShopResourceBoughtSignalContext JuiceBoughtContext { get; set; }
	}
}
