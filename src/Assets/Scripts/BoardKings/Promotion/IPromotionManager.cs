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
	}
}
