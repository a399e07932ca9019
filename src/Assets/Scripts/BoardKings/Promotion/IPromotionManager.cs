/*
 * Contract for promotion popups. The current popup's data can be initialized, its images loaded
 * behind a promise, and the popup shown with or without loading. Wrapped popups support sequential
 * display, standalone popups with a reusable flag, showing by id or showing the next one with a
 * trigger source, and a chain.
 */
using System.Collections.Generic;
using BoardKings.Analytics;
using BoardKings.LoginSettings;
using strange.extensions.promise.api;

namespace BoardKings.Promotion
{
	public interface IPromotionManager
	{
		PromotionPopupData PromotionPopupData { get; }

		bool InitializePromotionData(PromotionPopupData promotionPopup);

		void ShowPromotionPopup(PromotionPopupData promotionPopup,bool showLoading);

		void ShowPromotionPopup(bool showLoading);

		IPromise LoadImages(bool showLoading);

		List<PromotionWrapper> SequentialPromotions { get; }

		void InitializeSequentialPopups(PromotionPopupData[] promotionPopups);

		PromotionWrapper InitializeStandalonePopup(PromotionPopupData promotionPopup, bool isReusable);

		void SetIsReusable(string promoPopupId, bool isReusable);

		void ShowPromotion(string promoPopupId, PromotionTriggerByType triggerBy, bool showLoading = false);

		void ShowNextPromotion(PromotionTriggerByType triggerBy);

		/// <summary>
		/// This returns RSG's promise type, while LoadImages returns the strange extensions promise
		/// type.
		/// </summary>
		RSG.IPromise ShowPromotionChain();
	}
}
