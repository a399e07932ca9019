/*
 * Holds what the one-click purchase popup needs: the offered bundle, whether it is an energy or
 * gem buy, whether cancelling opens the shop, and a promise resolved with whether a purchase
 * happened.
 */
using BoardKings.Shop;
using RSG;

namespace BoardKings.GUI.Popup
{
	public class OneClickBuyPopupContext
	{
		public OneClickBuyPopupContext(ItemsBundle bundle, OneClickBuyType oneClickBuyType, bool openShopOnCancel = false)
		{
			Bundle          = bundle;
			OneClickBuyType = oneClickBuyType;
			OpenShopOnCancel = openShopOnCancel;
			ClosedPromise   = new Promise<bool>();
		}

		public Promise<bool>	ClosedPromise	{ get; private set; }
		public ItemsBundle				Bundle 			{ get; private set; }
		public OneClickBuyType			OneClickBuyType { get; private set; }
		public bool						OpenShopOnCancel { get; set; }
	}
}
