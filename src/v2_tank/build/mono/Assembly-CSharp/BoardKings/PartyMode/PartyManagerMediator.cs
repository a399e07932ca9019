/*
 * Runs a purchased party on the board. A bit in the player state marks a pending party, and the
 * mediator then subscribes to party start-point events. When one fires and engagement allows, it
 * dims the scene, puts path tiles into party mode and shows the after-purchase popup. The popup's
 * closed promise delivers the server response. A response starts a timed coroutine that swaps the
 * music, hides the quest panel, locks the camera and shows the disco ball, then restores
 * everything. Without a response the setup is undone at once. The mediator registers itself with
 * PartyModeService, so outside callers reach it through that service.
 */
using BoardKings.Analytics;
using BoardKings.Analytics.Events;
using BoardKings.Board;
using BoardKings.Game.DisplayManager;
using BoardKings.Game.Session;
using BoardKings.GameCamera;
using BoardKings.GUI.Popup;
using BoardKings.GUI.Popup.PartyMode;
using BoardKings.GUI.Popup.Signals;
using BoardKings.Music;
using BoardKings.Music.Signals;
using BoardKings.PartyMode.Communication;
using BoardKings.PartyMode.Signals;
using BoardKings.Player;
using BoardKings.Population;
using BoardKings.Quests;
using BoardKings.Services;
using BoardKings.Types;
using MideRel;
using strange.extensions.mediation.impl;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
namespace BoardKings.PartyMode
{
	public class PartyManagerMediator : Mediator, IPartyModeManager, IDisplayBorrower
	{
		private const float PARTY_MUSIC_FADE_DURATION = 1f;

		/// <summary>
		/// Set by SetPartyCredentials and null until then. It becomes the popup's TriggerName and
		/// is included in both analytics events.
		/// </summary>
		private string _jellyPackageId;

		/// <summary>
		/// Reported with the package id in both party analytics events.
		/// </summary>
		private string _transactionId;

		/// <summary>
		/// Token from the start-point subscription. StartParty needs it to remove the handler
		/// group, and each new registration overwrites it.
		/// </summary>
		private int _subscriptionToken;

		[Inject]
		public PartyManagerView MediatedView
		{
			get;
			private set;
		}

		[Inject]
		public IPathTileController PathTileController
		{
			get;
			private set;
		}

		[Inject]
		public IPartyModeService PartyModeService
		{
			get;
			private set;
		}

		[Inject]
		public IGameCameraService GameCameraService
		{
			get;
			private set;
		}

		[Inject]
		public IDisplayManager DisplayManager
		{
			get;
			private set;
		}

		[Inject]
		public IPlayerEngagementService EngagementService
		{
			get;
			private set;
		}

		[Inject]
		public IPopulationService PopulationService
		{
			get;
			private set;
		}

		[Inject]
		public IBKAnalyticsManager BKAnalyticsManager
		{
			get;
			private set;
		}

		[Inject]
		public ISessionModel SessionModel
		{
			get;
			private set;
		}

		[Inject]
		public IGameModeTransitionService GameModeTransitionService
		{
			get;
			private set;
		}

		[Inject]
		public IBKEventService BKEventService
		{
			get;
			private set;
		}

		[Inject]
		public ChangeMusicSignal ChangeMusicSignal
		{
			get;
			private set;
		}

		[Inject]
		public ShowPopupSignal ShowPopupSignal
		{
			get;
			private set;
		}

		[Inject]
		public PartyAboutToStartSignal PartyAboutToStartSignal
		{
			get;
			private set;
		}

		[Inject]
		public PartyStartedSignal PartyStartedSignal
		{
			get;
			private set;
		}

		[Inject]
		public PartyEndedSignal PartyEndedSignal
		{
			get;
			private set;
		}

		public bool HasPartyPending
		{
			get;
			private set;
		}

		public PartyManagerMediator()
		{
		}

		/// <summary>
		/// Registers with the service first, so calls forwarded through PartyModeService reach this
		/// instance. It then hands the view's colors to the tile controller before any party can
		/// toggle tile party mode.
		/// </summary>
		[PostConstruct]
		public void Initiailize()
		{
			PartyModeService.RegisterManager(this);
			PathTileController.SetPartyColors(MediatedView.TilePartyColors);
			GameModeTransitionService.OnTransitionSignal.AddListener(OnGameModeTransition);
		}

		public void UpdatePartyStatus(PlayerStateFlags playerState)
		{
			// 32768 is 1 << 15, so only bit 15 is tested. For example, a state of 32769 gives true
			// and 32767 gives false.
			bool flag = ((int)playerState & 32768) > 0;
			// Subscribes only when pending goes from false to true, so repeated updates with the
			// bit still set add no more handlers.
			if (flag && !HasPartyPending)
			{
				RegisterForPartyTriggers();
			}
			HasPartyPending = flag;
		}

		public void SetPartyCredentials(string jellyPackageId = null, string transactionId = null)
		{
			_jellyPackageId = jellyPackageId;
			_transactionId = transactionId;
		}

		/// <summary>
		/// Public entry that is also reached from start-point events. Calling it directly skips the
		/// CanParty check. The pending flag is cleared before setup, so an event that reaches
		/// StartPartyIfCan during setup returns without starting again. The handlers are removed
		/// even if SetupParty returns early.
		/// </summary>
		public void StartParty()
		{
			if (HasPartyPending)
			{
				HasPartyPending = false;
				SetupParty();
				BKEventService.RemoveHandlerGroup(PartyTriggerGroup.PartyStartPoints, _subscriptionToken);
			}
		}

		private void RegisterForPartyTriggers()
		{
			_subscriptionToken = BKEventService.SubscribeHandlerGroup(PartyTriggerGroup.PartyStartPoints, delegate
			{
				StartPartyIfCan();
			});
		}

		/// <summary>
		/// Start-point events do nothing unless a party is pending and the engagement service
		/// allows a party now.
		/// </summary>
		private void StartPartyIfCan()
		{
			if (HasPartyPending && EngagementService.CanParty)
			{
				StartParty();
			}
		}

		private void SetupParty()
		{
			// Without party settings in the last login response, nothing is shown or changed. The
			// pending flag is still consumed by StartParty.
			PartySettings partySettings = SessionModel.LastLoginResponse.CurrentSettings.PartySettings;
			if (partySettings == null)
			{
				return;
			}
			GameCameraService.ResetCameraToDefaultPositionAndFOV.Dispatch();
			PartyPopupContext partyContext = new PartyPopupContext(partySettings.PartyDuration);
			PartyAboutToStartSignal.Dispatch();
			MediatedView.ToggleDarkness(true);
			PathTileController.TogglePartyMode(true);
			// The package id set through SetPartyCredentials names the popup trigger. It is null
			// when no credentials were set.
			ShowPopupData popupData = new ShowPopupData(PopupType.AfterPurchaseParty, partyContext, PopupPriorityType.Regular)
			{
				TriggerName = _jellyPackageId
			};
			ShowPopupSignal.Dispatch(popupData);
			// The closed promise yields the server response, or null when no party was started.
			// That value decides between running the party and undoing the setup.
			partyContext.ClosedPromise.Then(delegate(ServerResponseStartParty response)
			{
				ProcessPartyResponse(response, partySettings.PartyDuration);
			});
			BKEventService.PublishEvent(BKEventType.PartyStarted);
		}

		/// <summary>
		/// A null response reverts the darkness and tile mode that SetupParty turned on and
		/// publishes PartyEnded, so PartyStarted is always followed by PartyEnded.
		/// </summary>
		private void ProcessPartyResponse(ServerResponseStartParty response, int partyDuration)
		{
			if (response != null)
			{
				StartCoroutine(Party(response, partyDuration));
			}
			else
			{
				MediatedView.ToggleDarkness(false);
				PathTileController.TogglePartyMode(false);
				BKEventService.PublishEvent(BKEventType.PartyEnded);
			}
		}

		/// <summary>
		/// The party lasts partyDuration seconds in total. Party music plays for partyDuration
		/// minus one second, and local music plays for the final second. The quest panel stays
		/// borrowed for the whole party and is returned before PartyEnded is announced.
		/// EndPartyMode runs last, and its claim totals feed the end analytics.
		/// </summary>
		private IEnumerator Party(ServerResponseStartParty response, int partyDuration)
		{
			PopulationService.StartPartyMode();
			SendStartPartyAnalytics(response);
			PartyStartedSignal.Dispatch(response);
			IQuestPanelDisplayer questPanel = DisplayManager.BorrowDisplayer<IQuestPanelDisplayer>(this);
			ChangePartyState(questPanel, true);
			ChangeMusicSignal.Dispatch(MusicType.Party);
			// For a 30 second party this waits 29 seconds with party music, then 1 second with
			// local music. The waits are in scaled game time.
			yield return new WaitForSeconds((float)partyDuration - 1f);
			ChangeMusicSignal.Dispatch(MusicType.Local);
			yield return new WaitForSeconds(1f);
			ChangePartyState(questPanel, false);
			MediatedView.ToggleDarkness(false);
			PathTileController.TogglePartyMode(false);
			DisplayManager.ReturnDisplayer(questPanel, this);
			PartyEndedSignal.Dispatch();
			BKEventService.PublishEvent(BKEventType.PartyEnded);
			PartyResourcesResult partyResources = PopulationService.EndPartyMode();
			SendEndPartyAnalytics(partyResources);
		}

		/// <summary>
		/// Party on hides the quest panel and forces camera interaction off. Party off shows the
		/// panel and re-enables interaction. Both directions set the disco ball's visibility.
		/// </summary>
		private void ChangePartyState(IQuestPanelDisplayer questPanel, bool isPartyOn)
		{
			if (isPartyOn)
			{
				questPanel.Hide();
				GameCameraService.ForceInteractionDisabled.Dispatch();
			}
			else
			{
				questPanel.Show();
				GameCameraService.SetUserInteractionEnabled.Dispatch(true);
			}
			MediatedView.ShowHideDiscoBall(isPartyOn);
		}

		private void SendStartPartyAnalytics(ServerResponseStartParty response)
		{
			BKAnalyticsPartyStartedEvent partyStartedEvent = new BKAnalyticsPartyStartedEvent(_transactionId, _jellyPackageId, response.CollectiblePartyResources.Keys, response.CollectiblePartyResources.PremiumCurrency, response.CollectiblePartyResources.Energy);
			BKAnalyticsManager.SendSessionEvent(partyStartedEvent, false);
		}

		private void SendEndPartyAnalytics(PartyResourcesResult partyResources)
		{
			BKAnalyticsPartyEndedEvent analyticsEvent = new BKAnalyticsPartyEndedEvent(_transactionId, _jellyPackageId, partyResources.PartyResourceClaims.TotalCoinClaims, partyResources.TotalPartyResourcesClaimed.Keys, partyResources.PartyResourceClaims.TotalGemClaims, partyResources.TotalPartyResourcesClaimed.PremiumCurrency, partyResources.PartyResourceClaims.TotalEnergyClaims, partyResources.TotalPartyResourcesClaimed.Energy);
			BKAnalyticsManager.SendSessionEvent(analyticsEvent, false);
		}

		/// <summary>
		/// Any game mode change destroys the disco ball. The view's lazy getter rebuilds it the
		/// next time it is shown.
		/// </summary>
		private void OnGameModeTransition(GameModeType gameMode)
		{
			MediatedView.CleanUp();
		}
	}
}
