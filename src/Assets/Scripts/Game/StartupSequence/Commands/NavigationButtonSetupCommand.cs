/*
 * Startup step that installs the navigation button offer received at login, but only after shop
 * billing has initialized. Once the billing promise resolves, the offer is dropped if it is
 * missing or has no image URL. It is also dropped if it points to a promotion absent from the
 * promotion manager's sequential promotions; otherwise the navigation service sets it up. A
 * billing failure is only logged. The command never retains itself, so the startup sequence can
 * move on before the promise settles.
 */
using System.Linq;
using BoardKings.Logs;
using BoardKings.Navigation;
using BoardKings.Promotion;
using BoardKings.Shop;
using MideRel.Logs;
using strange.extensions.command.impl;

namespace BoardKings.Game.StartupSequence.Commands
{
	public class NavigationButtonSetupCommand : Command
	{
		private const string LOGGER_PREFIX = "Nav";
		private const string NAV_PROMO_ERROR = "There is navigation to promotion, but no promotion";
		private const string BILLING_WAIT_FAIL = "Billing failed to load {0}";

		[Inject] 
		public IShopModel ShopModel { get; private set; }
		
		[Inject]
		public IBKLoggingService BKLoggingService { get; private set; }
		
		[Inject]
		public IPromotionManager PromotionManager { get; private set; }
		
		[Inject]
		public INavigationService NavigationService { get; private set; }

		public override void Execute()
		{
			IJellyLogger logger = BKLoggingService.GetLogger(LOGGER_PREFIX);
			ShopModel.BillingInitializationPromise.Then(() => { InnerExecute(logger); }).Catch((e) =>
			{
				string error = string.Format(BILLING_WAIT_FAIL, e.Message);
				logger.Log(error, LogLevelType.Error);
			});
		}

		public void InnerExecute(IJellyLogger logger)
		{
			NavigationOffer navigationOffer = NavigationService.LoginNavigationOffer;
			// A null offer or an empty image URL means there is no button to show, so nothing is
			// set up and nothing is logged.
			if (navigationOffer == null || string.IsNullOrEmpty(navigationOffer.NavigationImageURL)) return;

			if (!AssureNavigationPromotionValidity(navigationOffer, logger))
			{
				return;
			}
			NavigationService.SetUpNavigationOffer(navigationOffer);
		}

		bool AssureNavigationPromotionValidity(NavigationOffer navigationOffer, IJellyLogger logger)
		{
			// Only Promotion actions are checked; an offer with any other action type passes.
			var hasPromotion = navigationOffer.NavigationAction == NavigationActionType.Promotion;
			if (hasPromotion)
			{
				PromotionWrapper promotion = TryFindPromotionOfNavigation(navigationOffer.RedirectionURL);
				if (promotion == null)
				{
					logger.Log(NAV_PROMO_ERROR, LogLevelType.Error);
					return false;
				}
			}

			return true;
		}

		private PromotionWrapper TryFindPromotionOfNavigation(string redirectionURL)
		{
			PromotionWrapper result = null;

			if (PromotionManager.SequentialPromotions != null)
			{
				// Matches the redirection URL against each promotion's popup id; a null sequential
				// promotions list counts as no match.
				result = PromotionManager.SequentialPromotions.FirstOrDefault((popup) => popup.Data.PromoPopupID == redirectionURL);
			}

			return result;
		}
	}
}
