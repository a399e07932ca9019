using BoardKings.Inventory;
using BoardKings.LoginSettings;
using BoardKings.Promotion;

namespace BoardKings.Game.Configuration
{
	// The models that the login's answer fills: login settings, promotions, inventory.
	public partial class BKGameContext
	{
		partial void BindServerModels()
		{
			injectionBinder.Bind<ILoginSettingsModel>().To<LoginSettingsModel>().ToSingleton();
			injectionBinder.Bind<IPromotionManager>().To<PromotionManager>().ToSingleton();
			injectionBinder.Bind<IInventoryModel>().To<InventoryModel>().ToSingleton();
		}
	}
}
