/*
 * Shows a short "Downloading <name> [<size>]" notice on registered view targets. Static
 * RegisterDownloading queues downloads into Stats, and each view's per-frame event reaches
 * OnFrameUpdateTarget, which hides an expired notice and calls CheckAppearing to turn the whole
 * queue into one notice when the gates allow. The injected instance follows shop, side panel,
 * popup and panel signals and installs AvailableUi as the static UI gate, while login success sets
 * the global switch. A preloader target is preferred as current target, and each placement has its
 * own appearance limit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BoardKings.Game;
using BoardKings.Game.Communication;
using BoardKings.GUI.Popup;
using BoardKings.GUI.Shop.Communication.Signals;
using BoardKings.Game.Signals;
using BoardKings.GUI.Popup.Signals;
using BoardKings.GUI.Shop;
using BoardKings.GUI.SidePanel.Signals;
using BoardKings.Services;
using BoardKings.Utils.GUI;
using strange.extensions.signal.impl;
using UnityEngine;
using Object = UnityEngine.Object;

namespace BoardKings.DownloadingStats
{
	public class DownloadingStatsService
	{
		/// <summary>
		/// CheckAppearing adds 0.25 s to this, so a notice shown at 100 s is hidden after 103.25 s.
		/// </summary>
		private const float _totalAppearingTime = 3f;
		private const string _postfixMB = "MB";
		private const string _postfixK = "k";
		private const string _downloadingText = "Downloading";

		/// <summary>
		/// Appearances allowed after a target becomes current; every placement a target reports
		/// must be listed, as the indexer in SetCurrentTarget throws on a missing key.
		/// </summary>
		private static Dictionary<Placement,int> _limitsConfig = new Dictionary<Placement, int>
		{
			{Placement.Preloader,1},
			{Placement.Game,2}
		};

		/// <summary>
		/// Unlisted types, such as Building and Landmark, fall back to the Default label, which
		/// also labels any batch of several downloads.
		/// </summary>
		private static readonly Dictionary<ContentType, string> _contentConfig = new Dictionary<ContentType, string>
		{
			{ContentType.Layout,"New board"},
			{ContentType.Theme,"New theme"},
			{ContentType.StickerBook,"Stickers"},
			{ContentType.Platformer,"Event"},
			{ContentType.Tournament,"Event"},
			{ContentType.Map,"Event"},
			{ContentType.PromotionPopup,"Event"},
			{ContentType.Default,"Game Data"},
		};

		/// <summary>
		/// State of the single current target; TimeToDisable is set to -1 once the notice has been
		/// hidden so the hide runs only once.
		/// </summary>
		private class DownloadingStatsTargetState
		{
			public int Limit;
			public IDownloadingStatsTarget Target;
			public float TimeToDisable;
		}

		private struct DownloadingStats
		{
			public ContentType ContentType;
			public ulong ContentLength;
			public float TimeStarting;
		}

		[Inject]
		public ResponseLoginSuccessSignal ResponseLoginSuccessSignal { get; set; }

		[Inject]
		public IPlayerEngagementService PlayerEngagementService { get; set; }

		[Inject]
		public ShowPopupSignal UiPopupOpenedSignal { get; set; }

		[Inject]
		public CloseUIPanelSignal UiPanelClosedSignal { get; set; }

		[Inject]
		public OpenUIPanelSignal UiPanelOpenedSignal { get; set; }

		[Inject]
		public UIPanelClosedSignal UiPanelClosedSignalDuplicated { get; set; }

		[Inject]
		public UIPanelOpenedSignal UiPanelOpenedSignalDuplicated { get; set; }

		[Inject]
		public SidePanelWillAppearSignal UiSidePanelOpenedSignal { get; set; }

		[Inject]
		public SidePanelWillDisappearSignal UiSidePanelClosedSignal { get; set; }

		[Inject]
		public OpenShopSignal UiShopOpenedSignal { get; set; }

		[Inject]
		public ShopClosedSignal UiShopClosedSignal { get; set; }


		/// <summary>
		/// Any entry in these sets blocks the notice in AvailableUi.
		/// </summary>
		private readonly HashSet<UIPanelType> _panels = new HashSet<UIPanelType>();
		private readonly HashSet<PopupType> _popups = new HashSet<PopupType>();
		/// <summary>
		/// Static state is shared by the static entry points and is not reset by Deconstruct.
		/// </summary>
		private static readonly DownloadingStatsTargetState CurrentTargetState = new DownloadingStatsTargetState();
		private static readonly List<IDownloadingStatsTarget> Targets = new List<IDownloadingStatsTarget>(2);
		private static readonly List<DownloadingStats> Stats = new List<DownloadingStats>(30);
		/// <summary>
		/// Starts at 0, so AvailableUi also blocks the first 2 s after startup; e.g. a close at
		/// 10.0 s blocks until 12.0 s.
		/// </summary>
		private float _timeLastClosedUi;
		private bool isShopOpened;
		private bool isSidePanelOpened;
		/// <summary>
		/// While false, downloads are not queued and no notice can appear.
		/// </summary>
		private static bool _isGlobalActive = false;

		/// <summary>
		/// Read by the static CanBeingAppeared; it allows everything until PostConstruct installs
		/// AvailableUi and again after Deconstruct.
		/// </summary>
		private static Func<bool> _availableUI = () => true;

		[PostConstruct]
		public void PostConstruct() 
		{
			RegisterEvents();

			_availableUI = AvailableUi;
		}

		[Deconstruct]
		public void Deconstruct()
		{
			_popups.Clear();
			_panels.Clear();
			UnRegisterEvents();
			_availableUI = () => true;
		}

		private void RegisterEvents()
		{
			ResponseLoginSuccessSignal.AddListener(OnLoginSuccess);
			
			UiPanelOpenedSignal.AddListener(UiPanelOpened);
			UiPanelClosedSignal.AddListener(UiPanelClosed);
			// Both panel signal pairs share handlers; the HashSet makes a repeated open or close
			// of the same type a no-op.
			UiPanelOpenedSignalDuplicated.AddListener(UiPanelOpened);
			UiPanelClosedSignalDuplicated.AddListener(UiPanelClosed);

			UiPopupOpenedSignal.AddListener(UiPopupOpened);

			UiSidePanelOpenedSignal.AddListener(UiSidePanelOpened);
			UiSidePanelClosedSignal.AddListener(UiSidePanelClosed);

			UiShopOpenedSignal.AddListener(UiShopOpened);
			UiShopClosedSignal.AddListener(UiShopClosed);
		}

		private void UnRegisterEvents()
		{
			ResponseLoginSuccessSignal.RemoveListener(OnLoginSuccess);
			
			UiPanelOpenedSignal.RemoveListener(UiPanelOpened);
			UiPanelClosedSignal.RemoveListener(UiPanelClosed);
			UiPanelOpenedSignalDuplicated.RemoveListener(UiPanelOpened);
			UiPanelClosedSignalDuplicated.RemoveListener(UiPanelClosed);

			UiPopupOpenedSignal.RemoveListener(UiPopupOpened);
			
			UiSidePanelOpenedSignal.RemoveListener(UiSidePanelOpened);
			UiSidePanelClosedSignal.RemoveListener(UiSidePanelClosed);

			UiShopOpenedSignal.RemoveListener(UiShopOpened);
			UiShopClosedSignal.RemoveListener(UiShopClosed);
		}

		/// <summary>
		/// Checked in order: shop, side panel, engagement, popups, panels, then a 2 s quiet period
		/// after the last close; the first hit blocks the notice.
		/// </summary>
		private bool AvailableUi()
		{
			if (isShopOpened)
			{
				Log("AvailableUi isShopOpened == true", 1);
				return false;
			}

			if (isSidePanelOpened)
			{
				Log("AvailableUi isSidePanelOpened == true", 1);
				return false;
			}

			if (PlayerEngagementService.IsPlayerEngaged)
			{
				Log("AvailableUi PlayerEngagementService.IsPlayerEngaged == true", 1);
				return false;
			}
			
			if (_popups.Count > 0)
			{
				Log("AvailableUi _popups.Count > 0", 1);
				return false;
			}

			if (_panels.Count > 0)
			{
				var names = _panels.Aggregate("(panels)",
					(pr,n) => { return pr += n.ToString(); } );
				Log("AvailableUi _panels.Count > 0 {0} panels={1}", 1, _popups.Count, names );
				return false;
			}
			
			if (Time.realtimeSinceStartup - _timeLastClosedUi < 2f)
			{
				Log("AvailableUi _timeLastClosedUi is waiting for 2.0 seconds", 0);
				return false;
			}

			return true;
		}

		private void UiShopOpened(OpenShopSourceType openShopSource, BoardKings.Economy.PurchaseItemType shopItemToOpenWith)
		{
			isShopOpened = true;
		}

		private void UiShopClosed()
		{
			isShopOpened = false;
			_timeLastClosedUi = Time.realtimeSinceStartup;
		}


		private void UiSidePanelOpened()
		{
			isSidePanelOpened = true;
		}

		private void UiSidePanelClosed()
		{
			isSidePanelOpened = false;
			_timeLastClosedUi = Time.realtimeSinceStartup;
		}

		/// <summary>
		/// Each popup type is counted once and gets one listener; its OnShowFinishedSignal is
		/// treated as the close, which removes it and restamps the close time.
		/// </summary>
		private void UiPopupOpened(ShowPopupData data)
		{
			Log("UiPopupOpened {0}", 2, data.PopupType);
			if (!_popups.Contains(data.PopupType))
			{
				_popups.Add(data.PopupType);
				data.OnShowFinishedSignal.AddListener(() =>
				{
					if (_popups.Contains(data.PopupType))
					{
						Log("UiPopupClosed {0}", 2, data.PopupType);
						_popups.Remove(data.PopupType);
						_timeLastClosedUi = Time.realtimeSinceStartup;
					}
				});
			}
		}

		private void UiPanelClosed(UIPanelType panelType, object obj)
		{
			UiPanelClosed(panelType);
		}

		private void UiPanelOpened(UIPanelType panelType, object obj)
		{
			UiPanelOpened(panelType);
		}

		/// <summary>
		/// Only closing a tracked type restamps the close time, so closing an untracked counter
		/// panel changes nothing.
		/// </summary>
		private void UiPanelClosed(UIPanelType panelType)
		{
			Log("UiPanelClosed {0}", 2, panelType);
			if (_panels.Contains(panelType))
			{
				_panels.Remove(panelType);
				_timeLastClosedUi = Time.realtimeSinceStartup;
			}
		}

		private void UiPanelOpened(UIPanelType panelType)
		{
			Log("UiPanelOpened {0}", 2, panelType);
			// Counter panels are never tracked and so never block the notice.
			if (panelType == UIPanelType.MissionQuestCounterUI
				|| panelType == UIPanelType.ChallengeCounterUI
				|| panelType == UIPanelType.TournamentCounterUI)
			{
				return;
			}

			if (!_panels.Contains(panelType))
			{
				_panels.Add(panelType);
			}
		}

		private void OnLoginSuccess(ServerResponseLogin response)
		{
			_isGlobalActive = response.CurrentSettings.IsShowLoadingNotification;
			if (!_isGlobalActive)
				return;
		}

		/// <summary>
		/// Adds to CanBeingActive: a preloader target may show at once, while other targets also
		/// need 2 s since the newest download and a free UI.
		/// </summary>
		private static bool CanBeingAppeared(DownloadingStatsTargetState targetState)
		{
			bool canBeingActive = CanBeingActive(targetState);
			if (!canBeingActive)
			{
				Log("Cant Being Appeared canBeingActive == false");
				return false;
			}
			bool mustBeingVisibleBecauseOfPreloaderTarget = targetState.Target.GetPlacement == Placement.Preloader;
			if (mustBeingVisibleBecauseOfPreloaderTarget)
			{
				Log("Can Being Appeared because preloader", 2);
				return true;
			}

			//add 2 second before appearing
			float lastTimeDownloading = Time.realtimeSinceStartup - Stats[Stats.Count - 1].TimeStarting;
			// Stats is non-empty here because CanBeingActive checked it; downloads at 5.0 s and
			// 6.5 s keep the notice back until 8.5 s, so a burst shows as one notice.
			bool blockedByLastDownloadingTime = lastTimeDownloading < 2f;
			if (blockedByLastDownloadingTime)
			{
				Log("Cant Being Appeared blockedByLastDownloadingTime  lastTimeDownloading={0}",1,lastTimeDownloading);
				return false;
			}
			
			bool blockedByUi = !_availableUI();
			if (blockedByUi)
			{
				Log("Cant Being Appeared because blockedByUi");
				return false;
			}

			return true;
		}

		/// <summary>
		/// Requires the switch on, a current target not already showing, appearances left and at
		/// least one queued download.
		/// </summary>
		private static bool CanBeingActive(DownloadingStatsTargetState targetState)
		{
			if (!_isGlobalActive)
			{
				Log("Cant Being Active _isGlobalActive == false");
				return false;
			}

			if (targetState.Target == null)
			{
				Log("Cant Being Active no targets");
				return false;
			}

			if (targetState.Target.IsActive)
			{
				Log("Cant Being Active already IsActive {0}", 1, targetState.Target.GetPlacement );
				return false;
			}

			if (targetState.Limit < 1)
			{
				Log("Cant Being Active limit is over targetState.Target={0}", 1, targetState.Target.GetPlacement);
				return false;
			}

			if (Stats.Count < 1)
			{
				Log("Cant Being Active no registered downloading", 1);
				return false;
			}

			return true;
		}

		/// <summary>
		/// Only queues the download, dropping zero lengths; any notice is shown later, from a
		/// target's frame update.
		/// </summary>
		public static void RegisterDownloading(ContentType contentType, ulong contentLength)
		{
			if (!_isGlobalActive)
			{
				Log("Cant RegisterDownloading _isGlobalActive == false");
				return;
			}

			if (contentLength == 0)
			{
				Log("Cant RegisterDownloading contentLength < 1 contentType={0}", 2, contentType);
				return;
			}

			Log("RegisterDownloading ContentType={0}, ContentLength={1}, TimeStarting={2} ",1,
				contentType, contentLength, Time.realtimeSinceStartup);

			Stats.Add(new DownloadingStats
			{
				ContentType = contentType,
				ContentLength = contentLength,
				TimeStarting = Time.realtimeSinceStartup
			});
		}

		/// <summary>
		/// The queue is copied and cleared, so later downloads form the next notice; e.g. 614,400
		/// and 716,800 bytes total 1,331,200 and show "Game Data [2MB]".
		/// </summary>
		private static void CheckAppearing()
		{
			bool targetStateCanBeActivated = CanBeingAppeared(CurrentTargetState);
			if (!targetStateCanBeActivated)
				return;

			string assetName;
			string assetSize;
			
			var statsCopy = new List<DownloadingStats>(Stats);
			Stats.Clear();
			if (statsCopy.Count > 1)
			{
				// LINQ has no ulong Sum, so lengths are added as doubles and cast back.
				var totalLength = (ulong) statsCopy.Sum(s => (double)(s.ContentLength));
				assetName = _contentConfig[ContentType.Default];
				assetSize = ContentLengthToStringFormat(totalLength);

			}
			else
			{
				// Exactly one entry here, since CanBeingActive required a non-empty queue.
				var currentItem = statsCopy[0];
				var contentType = currentItem.ContentType;
				if (!_contentConfig.ContainsKey(contentType))
				{
					contentType = ContentType.Default;
				}
			
				assetName = _contentConfig[contentType];
				assetSize = ContentLengthToStringFormat(currentItem.ContentLength);
			}

			// Once the limit reaches 0 the target stays silent until another target becomes
			// current and the limit is reloaded.
			CurrentTargetState.Limit = Mathf.Max(0, CurrentTargetState.Limit -1);
			CurrentTargetState.Target.SetData(_downloadingText,assetName,assetSize);
			CurrentTargetState.TimeToDisable = Time.realtimeSinceStartup + _totalAppearingTime + 0.25f;
			// Only the in-game placement slides; the preloader toggles at once.
			CurrentTargetState.Target.SetActive(true, CurrentTargetState.Target.GetPlacement == Placement.Game);
			
			Log("SetActive={0} assetName={1} assetSize={2}", 2, CurrentTargetState.Target.GetPlacement, assetName, assetSize);
		}

		/// <summary>
		/// Acts only for the current target; after an animated hide the view stays active during
		/// its slide, so IsActive holds back the next notice until the slide ends.
		/// </summary>
		private static void OnFrameUpdateTarget(IDownloadingStatsTarget target)
		{
			if (CurrentTargetState.Target != target)
				return;

			if (CurrentTargetState.Target.IsActive)
			{
				bool hideTimeHasCome = Time.realtimeSinceStartup > CurrentTargetState.TimeToDisable;
				if (hideTimeHasCome && CurrentTargetState.TimeToDisable > 0.0f)
				{
					Log("DisabledTarget target={0}", 2, target.GetPlacement);
					CurrentTargetState.TimeToDisable = -1.0f;
					bool isAnimated = CurrentTargetState.Target.GetPlacement == Placement.Game;
					CurrentTargetState.Target.SetActive(false, isAnimated);
				}
			}

			CheckAppearing();
		}

		/// <summary>
		/// The target starts hidden; re-selection may switch the current target and reload its
		/// limit.
		/// </summary>
		public static void RegisterTarget(IDownloadingStatsTarget target)
		{
			Log("RegisterTarget target={0}", 2, target.GetPlacement);
			target.SetActive(false, false);
			target.OnFrameUpdate += OnFrameUpdateTarget;
			Targets.Add(target);

			target = SelectTarget();
			SetCurrentTarget(target);
		}

		public static void UnRegisterTarget(IDownloadingStatsTarget target)
		{
			Log("UnRegisterTarget target={0}", 2, target.GetPlacement);
			target.OnFrameUpdate -= OnFrameUpdateTarget;
			Targets.Remove(target);

			target = SelectTarget();
			SetCurrentTarget(target);
		}

		/// <summary>
		/// Returns the first preloader target, else the last registered target, or null when none
		/// is registered; e.g. [Game, Preloader] gives Preloader.
		/// </summary>
		private static IDownloadingStatsTarget SelectTarget()
		{
			IDownloadingStatsTarget temporalyTarget = null;
			foreach (var t in Targets)
			{
				if (t.GetPlacement == Placement.Preloader)
					return t;

				temporalyTarget = t;
			}

			return temporalyTarget;
		}

		/// <summary>
		/// Clearing sets the limit to 0; only a change to another target reloads the limit and
		/// checks for a notice, so re-selecting the same target keeps what is left of its limit.
		/// </summary>
		private static void SetCurrentTarget(IDownloadingStatsTarget target)
		{
			if (CurrentTargetState.Target != null && target == null)
			{
				Log("DisableCurrentTarget {0}",2, CurrentTargetState.Target.GetPlacement );
				CurrentTargetState.Target = null;
				CurrentTargetState.Limit = 0;
			}

			if (CurrentTargetState.Target != target && target != null)
			{
				Log("SetCurrentTarget target={0}", 2, target.GetPlacement);
				CurrentTargetState.Limit = _limitsConfig[target.GetPlacement];
				CurrentTargetState.Target = target;
				CheckAppearing();
			}
		}

		private static void Log(object str, int logLevel = 0, params object[] args)
		{

		}

		/// <summary>
		/// Under 1 MiB rounds up to KiB with "k", otherwise rounds up to MiB: 1,500 bytes gives
		/// "2k", 3,000,000 gives "3MB".
		/// </summary>
		private static string ContentLengthToStringFormat(ulong contentLength)
		{
			float sizeInMB = contentLength * 1.0f / 1048576;
			if (sizeInMB < 1)
				return Mathf.CeilToInt(contentLength * 1.0f / 1024.0f) + _postfixK;

			return Mathf.CeilToInt(sizeInMB).ToString() + _postfixMB;
		}
	}
}
