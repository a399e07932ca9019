/*
 * Runs the terms consent popup. OnInitialize loads the terms settings into the view, and view
 * events are subscribed in OnRegister and removed in OnRemove. The first show after each decision
 * sends an open analytics event carrying the terms version. Agree or continue dispatches
 * EndGDPRSignal with the chosen status, sends a close event with the service's current decision,
 * resets the open flag and closes the view. Link events from the text open one of three fixed
 * pages.
 */
using BoardKings.Analytics;
using BoardKings.Analytics.Events;
using BoardKings.GUI.Popup.Signals;
using BoardKings.LoginSettings;
using BoardKings.Terms;
using UnityEngine;

namespace BoardKings.GUI.Popup
{
	public class PopupGDPRMediator : BasePopupMediator
	{
		private const string LINK_TERMS = "https://www.studio.example/terms-of-service/";
		private const string LINK_POLICY = "https://www.studio.example/privacy-policy/";
		private const string LINK_INFO = "https://www.publisher.example/gdpr";

		[Inject]
		public EndGDPRSignal EndGdprSignal { get; private set; }
		[Inject]
		public IUserTermsService UserTermsService { get; private set; }
		[Inject]
		public PopupGDPRView MediatedPopupGDPRView { get; private set; }
		[Inject]
		public IBKAnalyticsManager BKAnalyticsManager { get; private set; }

		protected override PopupType PopupType => PopupType.GDPR;
		protected override PopupView MediatedBasePopupView => MediatedPopupGDPRView;

		private TermsOfUseSettings _termsOfUseSettings;

		/// <summary>
		/// Stops repeated shows from sending duplicate open events until a decision resets it.
		/// </summary>
		private bool _hasOpened;

		public override void OnRegister()
		{
			base.OnRegister();
			MediatedPopupGDPRView.AgreeEvent += OnAgreeButtonClick;
			MediatedPopupGDPRView.ContinueEvent += OnContinueButtonClick;
			MediatedPopupGDPRView.LinkEvent += OnLinkEvent;
		}

		/// <summary>
		/// Unsubscribing mirrors OnRegister, so a removed mediator no longer reacts to view events.
		/// </summary>
		public override void OnRemove()
		{
			MediatedPopupGDPRView.AgreeEvent -= OnAgreeButtonClick;
			MediatedPopupGDPRView.ContinueEvent -= OnContinueButtonClick;
			MediatedPopupGDPRView.LinkEvent -= OnLinkEvent;
			base.OnRemove();
		}

		protected override void OnInitialize()
		{
			_termsOfUseSettings = UserTermsService.TermsOfUseSettings;
			MediatedPopupGDPRView.Initialize(_termsOfUseSettings);
		}

		protected override void OnPopupShown(PopupView source)
		{
			base.OnPopupShown(source);
			
			if (!_hasOpened)
			{
				_hasOpened = true;
				ReportOpen();
			}
		}

		private void ReportOpen()
		{
			BKAnalyticsEventGDPRComplianceOpen analyticsEvent =
				new BKAnalyticsEventGDPRComplianceOpen(UserTermsService.TermsOfUseSettings.TermVersion);
			BKAnalyticsManager.SendSessionEvent(analyticsEvent);
		}

		private void ReportClosed()
		{
			BKAnalyticsEventGDPRComplianceClose analyticsEvent =
				new BKAnalyticsEventGDPRComplianceClose(UserTermsService.CurrentTermsDecision,
					UserTermsService.TermsOfUseSettings.TermVersion);
			BKAnalyticsManager.SendSessionEvent(analyticsEvent);
		}

		private void OnContinueButtonClick()
		{
			// Continue records the Close status rather than Agree.
			HandleUserDecision(TermsOfUseStatusType.Close);
		}

		private void OnAgreeButtonClick()
		{
			HandleUserDecision(TermsOfUseStatusType.Agree);
		}

		private void HandleUserDecision(TermsOfUseStatusType termsOfUseStatusType)
		{
			// ReportClosed runs after this dispatch, so the close event reads CurrentTermsDecision
			// as it stands after the signal's listeners have run.
			EndGdprSignal.Dispatch(termsOfUseStatusType);

			ReportClosed();

			_hasOpened = false;

			MediatedPopupGDPRView.Close();
		}

		private void OnLinkEvent(string linkActionName)
		{
			// Action names matching none of the three cases are ignored.
			switch (linkActionName)
			{
				case "TermsAction":
					OpenLink(LINK_TERMS); break;
				case "PolicyAction":
					OpenLink(LINK_POLICY); break;
				case "InfoAction":
					OpenLink(LINK_INFO);
					break;
			}
		}

		private void OpenLink(string url)
		{
			Application.OpenURL(url);
		}
	}
}
