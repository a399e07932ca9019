/*
 * Mediator for the popup shown while tournament prizes are calculated; on registration it scales
 * the view to the screen.
 */
using BoardKings;
using BoardKings.GUI.Popup.Signals;
using BoardKings.Services;
using Utils.GUI;

namespace BoardKings.GUI.Popup
{
	public class PopupCalculatingTournamentPrizesMediator : BasePopupMediator
	{
		/// <summary>
		/// Held in a field set to CalculatingTrialPrizes and returned by PopupType.
		/// </summary>
		private PopupType _popupType = PopupType.CalculatingTrialPrizes;
		
		[Inject]
		public PopupCalculatingTournamentPrizesView MediatedPopupView { get; set; }

		[Inject]
		public ICanvasScreenManager CanvasScreenManager { get; private set; }

		protected override PopupType PopupType { get { return _popupType; } }

		protected override PopupView MediatedBasePopupView { get { return MediatedPopupView; } }

		public override void OnRegister()
		{
			base.OnRegister();
			MediatedPopupView.AdjustUIToScreenSize(CanvasScreenManager);
		}
	}
}
