/*
 * Mediates the after-purchase party confirmation popup. On show it reads a PartyPopupContext,
 * scales the view and displays the duration. Confirming reports the close, closes the popup and
 * asks the game server to start the party, then resolves the context's promise with the response.
 * When the device is offline or the call fails, it shows a critical SomethingWrong popup and
 * resolves the promise with null.
 */
using BoardKings.GUI.Popup.Signals;
using BoardKings.Game.Communication;
using BoardKings.GUI.Popup;
using BoardKings.PartyMode;
using BoardKings.PartyMode.Communication;
using Utils.GUI;

namespace BoardKings.GUI.Popup.PartyMode
{
	public class PopupBeginPartyConfirmMediator : BaseReportingPopupMediator
	{
		/// <summary>
		/// Captured on show; stays null when the context is of another type, in which case the
		/// promise steps are skipped.
		/// </summary>
		private PartyPopupContext _popupContext;

		[Inject]
		public PopupBeginPartyConfirmView MediatedPopupView { get; private set; }

		[Inject]
		public IGameServerMediatorService GameServerMediator { get; private set; }

		[Inject]
		public IPartyModeService PartyModeManager { get; private set; }

		[Inject]
		public ShowPopupSignal ShowPopupSignal { get; private set; }

		[Inject]
		public IConnectivityService ConnectivityService { get; private set; }
		
		[Inject]
		public ICanvasScreenManager CanvasScreenManager { get; private set; }	

		protected override PopupType PopupType			{ get { return PopupType.AfterPurchaseParty; } }
		protected override PopupView MediatedBasePopupView { get { return MediatedPopupView; } }
		
		public override void OnRegister()
		{
			base.OnRegister();
			MediatedPopupView.StartClickedSignal.AddListener(OnStartConfirmed);
		}

		public override void OnRemove()
		{
			base.OnRemove();
			MediatedPopupView.StartClickedSignal.RemoveListener(OnStartConfirmed);
		}

		protected override void OnPopupShown(PopupView source)
		{
			base.OnPopupShown(source);
			
			_popupContext = source.Context as PartyPopupContext;
			// Without a party context, the view is left unscaled and shows no duration.
			if (_popupContext == null)
			{
				return;
			}
			
			MediatedPopupView.AdjustUIToScreenSize(CanvasScreenManager);
			MediatedPopupView.SetPartyDuration(_popupContext.PartyDuration);
		}

		private void OnStartConfirmed()
		{
			// The popup is reported and closed before the connectivity check, so it closes whether
			// or not the party can start.
			ReportClosed(PopupActionType.AfterPurchaseParty);
			MediatedPopupView.Close();
			
			// When offline, the server call is skipped entirely.
			if (!ConnectivityService.IsInternetReachable)
			{
				ShowPopupSignal.Dispatch(new ShowPopupData(PopupType.SomethingWrong, null, PopupPriorityType.Critical));
				if (_popupContext != null)
				{
					_popupContext.ClosedPromise.Resolve(null);
				}
				return;
			}
			GameServerMediator.StartParty()
				.Then(response =>
				{
					if (_popupContext == null)
					{
						return;	
					}
					_popupContext.ClosedPromise.Resolve(response);
				})
				.Catch(ex =>
				{
					ShowPopupSignal.Dispatch(new ShowPopupData(PopupType.SomethingWrong, null, PopupPriorityType.Critical));
					if (_popupContext != null)
					{
						_popupContext.ClosedPromise.Resolve(null);
					}
				});
		}
	}
}
