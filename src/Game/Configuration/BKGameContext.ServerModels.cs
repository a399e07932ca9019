using BoardKings.Gatcha;
using BoardKings.Inventory;
using BoardKings.LoginSettings;
using BoardKings.Promotion;
using BoardKings.Quests;

namespace BoardKings.Game.Configuration
{
	// The models that the login's answer fills: login settings, promotions, inventory, vending machine, landing quests.
	public partial class BKGameContext
	{
		partial void BindServerModels()
		{
			injectionBinder.Bind<ILoginSettingsModel>().To<LoginSettingsModel>().ToSingleton();
			injectionBinder.Bind<IPromotionManager>().To<PromotionManager>().ToSingleton();
			injectionBinder.Bind<IInventoryModel>().To<InventoryModel>().ToSingleton();
			injectionBinder.Bind<IVendingMachineModel>().To<VendingMachineModel>().ToSingleton();
			injectionBinder.Bind<ILandingQuestManager>().To<LandingQuestManager>().ToSingleton();
		}
	}
}
