/*
 * Runs one mission quest for the player. Initialize loads the configuration into the mission state
 * model and starts listening to the platformer timer. Each spin goes through
 * GetNextSpinResultPromise, which asks the server for a result and passes it to StartMissionFlow.
 * StartMissionFlow updates the model, resources and analytics at once, then drives the wheel and
 * the step-by-step movement through InternalMissionFlow. `_isOnFlow` is shared state: it is set
 * while a spin is being played out, and the perk timer handlers and expiry handling check it.
 * Initialize must run with a non-null configuration before any member that reads
 * `MissionStateModel.Configuration`.
 */
using System;
using System.Collections.Generic;

using BoardKings.Analytics;
using BoardKings.Analytics.Events;
using BoardKings.Game.Communication;
using BoardKings.Game.DisplayManager;
using BoardKings.GUI.Popup;
using BoardKings.GUI.Popup.Signals;
using BoardKings.Economy;
using BoardKings.Landmarks.Data;
using BoardKings.LoginSettings;
using BoardKings.Platformer;
using BoardKings.MissonQuest.Communication;
using BoardKings.MissonQuest.Signals;
using BoardKings.Services;
using BoardKings.Timing.Timer;
using BoardKings.Utils.GUI;
using BoardKings.Utils.RSGPromiseExtensions;
using DataObjects.Timers;
using MideRel.Extensions;
using MideRel.SaveManger;

using RSG;

using strange.extensions.signal.impl;

using UnityEngine;

namespace BoardKings.MissonQuest.Service
{
    public class MissionQuestService : IMissionQuestService, IMissionQuestServiceUpdater, IDisplayBorrower, IMissionVisualProgressUpdator
    {
        /// <summary>
        /// Save key for the help flag, stored as the int 1 (shown) or 0 (not shown).
        /// </summary>
        private const String PLAYERPREFS_IS_MISSION_QUEST_ALREADY_SHOWN = "MissionQuestHelpAlreadyShown";
        private const String EXCEPTION_NO_RESPONSE_FROM_SERVER = "No response from server";
        private const String ERROR_GETTING_SPIN_RESULT = "Error getting spin result from server";

        [Inject] public MissionQuestShowBarTimerSignal MissionQuestShowBarTimerSignal { get; private set; }
        [Inject] public MissionQuestFlowStartSignal MissionQuestFlowStartSignal { get; private set; }
        [Inject] public MissionQuestFlowEndedSignal MissionQuestFlowEndedSignal { get; private set; }
        [Inject] public OpenUIPanelSignal OpenUIPanelSignal { get; private set; }
        [Inject] public CloseUIPanelSignal CloseUIPanelSignal { get; private set; }
        [Inject] public ShowPopupSignal ShowPopupSignal { get; private set; }
        [Inject] public MissionQuestEndedSuccessfullySignal MissionQuestEndedSuccessfullySignal { get; private set; }
        [Inject] public IGameServerMediatorService GameServerMediator { get; private set; }
        [Inject] public IResourcesModel ResourcesModel { get; private set; }
        [Inject] public IMissionStateModel MissionStateModel { get; private set; }
        [Inject] public ITimerRunner TimerRunner { get; private set; }
        [Inject] public IMissionQuestMilestoneMapper MissionQuestMilestoneMapper { get; private set; }
        [Inject] public IDisplayManager DisplayManager { get; private set; }
        [Inject] public IBKAnalyticsManager BKAnalyticsManager { get; private set; }
        [Inject] public IPlatformersService PlatformersService { get; private set; }
        [Inject] public IPerksTimersService PerksTimersService { get; private set; }
        
        /// <summary>
        /// Cache for the help flag. It stays null until the first read or write, so the save store
        /// is read at most once.
        /// </summary>
        private Nullable<Boolean> _missionQuestHelpAlreadyShown;

        public Boolean MissionQuestHelpAlreadyShown
        {
            get
            {
                // On the first read the stored int is loaded. A missing key gives the default 0,
                // which maps to false.
                if (!_missionQuestHelpAlreadyShown.HasValue)
                {
                    Int32 savedValue = JellySaveManager.Load(key: PLAYERPREFS_IS_MISSION_QUEST_ALREADY_SHOWN, defaultValue: 0);
                    _missionQuestHelpAlreadyShown = (savedValue == 1);
                }
                return _missionQuestHelpAlreadyShown.Value;
            }
            set
            {
                // Saves to disk first, then updates the cache, so later reads never go back to the
                // store.
                JellySaveManager.SaveInt(key: PLAYERPREFS_IS_MISSION_QUEST_ALREADY_SHOWN, value: value ? 1 : 0, saveToDisk: true);
                this._missionQuestHelpAlreadyShown = value;
            }
        }

        /// <summary>
        /// Raised from OnTimerTick on each platformer timer tick, but only while Initialize has
        /// subscribed OnTimerTick.
        /// </summary>
        public event Action MissionTimerTicked;

        /// <summary>
        /// Set to true once the remaining time reaches the show-bar threshold. Nothing in this
        /// class sets it back to false, so the bar signal fires at most once.
        /// </summary>
        public Boolean IsMissionTimerVisible { get; private set; }

        public Boolean IsMissionActive
        {
            get
            {
                // Short-circuit order matters here: the remaining time is read only after
                // Configuration is known to be non-null. A mission with no time left counts as
                // inactive even when its status is OnGoing or Claimable.
                return this.MissionStateModel.Configuration != null &&
                    this.RemainingMissionTimeInSeconds > 0 &&
                    (this.MissionStateModel.Configuration.MissionStatusType == PlayerMissionStatusType.OnGoing ||
                        this.MissionStateModel.Configuration.MissionStatusType == PlayerMissionStatusType.Claimable);
            }
        }

        public MissionWheelConfig CurrentWheelConfiguration
        {
            get
            {
                // The path wheel is used while the location is before the last path tile. For
                // example, with TotalPathTilesInMission 10, locations 0 to 8 use the path wheel
                // and location 9 onward uses the boss wheel.
                Boolean isUsingPathConfig = (this.MissionStateModel.CurrentLocation < (this.MissionStateModel.TotalPathTilesInMission - 1));

                // A MissionWheels perk timer overrides the configured wheels. The free wheels
                // apply while the timer is active, and the timer data's default wheels apply
                // otherwise. When there is no such timer, or its data is not MissionsTimerData,
                // the configuration's own wheels are used.
                if (this.PerksTimersService.IsTimerExistsForType(PerkTimerType.MissionWheels))
                {
                    MissionsTimerData missionsTimerData = this.PerksTimersService.GetPerkTimerDataOfType(PerkTimerType.MissionWheels) as MissionsTimerData;
                    if (missionsTimerData != null)
                    {
                        Boolean isPromo = this.PerksTimersService.IsTimerOfTypeActive(PerkTimerType.MissionWheels);
                        return isPromo ? (isUsingPathConfig ? missionsTimerData.FreePathWheel : missionsTimerData.FreeBossWheel) : (isUsingPathConfig ? missionsTimerData.DefaultPathWheel : missionsTimerData.DefaultBossWheel);
                    }
                }

                // Reads Configuration with no null check, so Initialize must already have run with
                // a configuration.
                return isUsingPathConfig ? this.MissionStateModel.Configuration.PathWheel : this.MissionStateModel.Configuration.BossWheel;
            }
        }

        public PlatformerViewModel PlatformerViewModel
        {
            get
            {
                // Builds a new snapshot from the model on every read, so a caller that keeps it
                // does not see later progress.
                return new PlatformerViewModel(this.MissionStateModel.TotalPathTilesInMission, this.MissionStateModel.CurrentPathLocation,
                    this.MissionStateModel.BossCurrentHealth, this.MissionStateModel.BossTotalHealth, this.MissionStateModel.PathSections);
            }
        }

        private Int64 RemainingMissionTimeInSeconds
        {
            get
            {
                // Read straight from the configuration. GetNewMissionStateFromResponse copies it
                // unchanged into each new state.
                return this.MissionStateModel.Configuration.RemainingTimeInSec;
            }
        }

        private Signal _onTileStepped = new Signal();
        public Signal OnTileStepped { get { return _onTileStepped; } }

        private Signal<Int32> _onBossHit = new Signal<Int32>();
        public Signal<Int32> OnBossHit { get { return _onBossHit; } }

        /// <summary>
        /// Threshold from the initial configuration. OnTimerTick shows the bar timer once the
        /// remaining time falls to this value or below.
        /// </summary>
        private Int64 _showBarTimeInSeconds;
        /// <summary>
        /// True from the spin request until the flow's result is handled. While it is true, perk
        /// timer handlers do nothing and HandleMissionExpired leaves the platformer UI open.
        /// </summary>
        private Boolean _isOnFlow;

        [PostConstruct]
        public void PostConstruct()
        {
            // Lets a MissionWheels perk that starts mid-mission swap the visible wheel through
            // OnPerksTimerStarted.
            this.PerksTimersService.TimerStarted.AddListener(OnPerksTimerStarted);
            this.PerksTimersService.TimerEnded.AddListener(OnPerksTimerEnded);
        }

        #region Public Methods
        public void Initialize(MissionConfiguration initialConfiguration)
        {
            // A null configuration is ignored, so the previous state, listeners and analytics stay
            // as they were.
            if (initialConfiguration == null)
            {
                return;
            }

            // Analytics are reset before the model changes, so the session duration is measured
            // from this call.
            ResetAnalyticsData();

            this.MissionStateModel.Initialize(initialConfiguration);
            this.MissionStateModel.MissionDataUpdatedSignal.Dispatch();

            // Removing before adding keeps repeated Initialize calls from stacking OnTimerTick.
            // Removing a handler that is not attached does nothing.
            RemoveTimerListener();
            if (IsMissionActive)
            {
                this._showBarTimeInSeconds = initialConfiguration.ShowFellowshipBarTimerInSeconds;
                this.PlatformersService.PlatformersTimerTicked += OnTimerTick;
                this.OpenUIPanelSignal.Dispatch(UIPanelType.MissionQuestCounterUI, null);
            }
            else if (this.MissionStateModel.Configuration.MissionStatusType == PlayerMissionStatusType.OutOfDuration || this.RemainingMissionTimeInSeconds <= 0)
            {
                this.ShowPopupSignal.Dispatch(new ShowPopupData(PopupType.MissionQuestExpired, priority: PopupPriorityType.Critical));
            }
        }

        private void RemoveTimerListener()
        {
            this.PlatformersService.PlatformersTimerTicked -= OnTimerTick;
        }

        public void AcknowledgeMissionPromise()
        {
            // Acknowledges the mission end to the server first, then tells listeners it ended
            // successfully.
            this.GameServerMediator.MissionsEndedAcknowlege();
            this.MissionQuestEndedSuccessfullySignal.Dispatch();
		}
        #endregion


        #region Analytics Methods
        public void SendMissionStartAnalyticsEvent(MissionQuestSourceType triggeredBy)
        {
            // Resets the accumulators so the coming end event covers only this session. A null
            // total progress is sent as 0.
            ResetAnalyticsData();
            BKAnalyticsEventMissionQuestStart analyticsEvent = new BKAnalyticsEventMissionQuestStart(
                                                              this.MissionStateModel.GetMissionQuestTotalProgress() ?? 0,
                                                              triggeredBy, this.MissionStateModel.BossCurrentHealth);
            BKAnalyticsManager.SendSessionEvent(analyticsEvent);
        }

		public void SendMissionEndAnalyticsEvent()
		{
			// Filled from the accumulators that StartMissionFlow has built since the last reset.
			BKAnalyticsEventMissionQuestEnd analyticsEvent = new BKAnalyticsEventMissionQuestEnd();
			UpdatedAnalyticsData(analyticsEvent);
			BKAnalyticsManager.SendSessionEvent(analyticsEvent);
		}

		private void UpdatedAnalyticsData(BKAnalyticsEventMissionQuestEnd analyticsEvent)
		{
			// Empty dictionaries and a zero juice total are sent as null rather than as empty or
			// zero values.
			analyticsEvent.PrizeTypeAmountLand = _totalGainedResourcesLand.IsNullOrEmpty() ? null : _totalGainedResourcesLand;
			analyticsEvent.TotalJuiceEarnedLand = (_totalJuiceEarnedLand == 0 ? (Int32?)null : _totalJuiceEarnedLand);
			analyticsEvent.PrizeTypeAmountChest = _totalGainedResourcesChest.IsNullOrEmpty() ? null : _totalGainedResourcesChest;
			// Float division. For example, wheel values summing to 12 over a total score of 40
			// give 0.3.
			analyticsEvent.LastSessionProgression = _totalWheelValues / (Single)this.MissionStateModel.TotalScoreInMission;
			analyticsEvent.CurrentMileStoneProgression = GetCurrentMilestoneProgression();
			analyticsEvent.TotalWheelsValue = _totalWheelValues;
			analyticsEvent.TotalWheelSpins = _totalWheelSpins;
			analyticsEvent.MissionProgression = this.MissionStateModel.GetMissionQuestTotalProgress() ?? 0;
			analyticsEvent.MissionSessionDuration = (Int32)(DateTime.Now - _missionAnalyticsStartTime).TotalSeconds;
			// The mission counts as completed only when the boss has no health left.
			analyticsEvent.MissionCompleted = this.MissionStateModel.BossCurrentHealth == 0;
			// Copied, so the next ResetAnalyticsData call does not clear the event's data.
			analyticsEvent.WheelDistribution = new Dictionary<String, Int32>(_wheelDistribution);
		}

		/// <summary>
		/// Returns the fraction of the current section already covered. For example, a section
		/// starting at 10 with length 5 and location 12 gives (12 - 10) / 5 = 0.4.
		/// </summary>
		private Single GetCurrentMilestoneProgression()
		{
			Int32 current = this.MissionStateModel.CurrentLocation;
			RangeInt range = this.MissionStateModel.GetSectionTileRange(this.MissionStateModel.CurrentSection);
			Int32 currentMilestoneProgression = current - range.start;
			return (Single)currentMilestoneProgression / (Single)range.length;
		}

		/// <summary>
		/// Adds Keys under "Coins", PremiumCurrency under "Gems" and Energy under "Rolls". All
		/// three keys are created even when the amount is zero, unlike
		/// GetPrizeDictionaryForAnalytics.
		/// </summary>
		private void UpdateAccumulatedResources(BKResource resources, Dictionary<String, Int64> resourceDictionary)
		{
			if (resourceDictionary.ContainsKey("Coins"))
			{
				resourceDictionary["Coins"] += resources.Keys;
			}
			else
			{
				resourceDictionary.Add("Coins", resources.Keys);
			}

			if (resourceDictionary.ContainsKey("Gems"))
			{
				resourceDictionary["Gems"] += resources.PremiumCurrency;
			}
			else
			{
				resourceDictionary.Add("Gems", resources.PremiumCurrency);
			}

			if (resourceDictionary.ContainsKey("Rolls"))
			{
				resourceDictionary["Rolls"] += resources.Energy;
			}
			else
			{
				resourceDictionary.Add("Rolls", resources.Energy);
			}
		}

		private void ResetAnalyticsData()
		{
			_totalGainedResourcesChest.Clear();
			_totalGainedResourcesLand.Clear();
			_totalJuiceEarnedLand = 0;
			_totalWheelSpins = 0;
			_totalWheelValues = 0;
			_missionAnalyticsStartTime = DateTime.Now;
			_wheelDistribution.Clear();
		}

		/// <summary>
		/// Per-session analytics accumulators. StartMissionFlow and UpdateChestAnalytics add to
		/// them, and ResetAnalyticsData clears them.
		/// </summary>
		private Dictionary<String, Int64> _totalGainedResourcesLand = new Dictionary<String, Int64>();
		private Dictionary<String, Int64> _totalGainedResourcesChest = new Dictionary<String, Int64>();
		private Dictionary<String, Int32> _wheelDistribution = new Dictionary<String, Int32>();
		private Int32 _totalWheelSpins;
		private Int32 _totalWheelValues;
		private Int32 _totalJuiceEarnedLand;
		private DateTime _missionAnalyticsStartTime;
		#endregion

		#region Private Methods
		/// <summary>
		/// Panel buttons are disabled for the whole spin. They are turned back on after a
		/// non-winning flow, a failed flow, a non-OK response or a failed request. After a win they
		/// stay disabled.
		/// </summary>
		public RSG.IPromise GetNextSpinResultPromise()
		{
			Promise internalPromise = new Promise();
			this._isOnFlow = true;
			this.DisplayManager.UseDisplayer<IMissionQuestPanelButtonsDisplayer>(this, (panelButtonsDisplayer) =>
			{
				panelButtonsDisplayer.EnableDisablePanelButtons(false);
			});
			GameServerMediator.RequestSpinMissionWheel().Then((response) =>
			{
				if (response.Result == ServerResponseStatusType.OK)
				{
					// Captured before the flow so it can be compared with the wheel that is
					// current once the flow ends.
					MissionWheelConfig oldWheelConfiguration = this.CurrentWheelConfiguration;                
					StartMissionFlow(response).Then((Boolean didWin) =>
					{
						Boolean didChangeConfigurations = !oldWheelConfiguration.Equals(this.CurrentWheelConfiguration);
						this.MissionQuestFlowEndedSignal.Dispatch(didChangeConfigurations);
						this._isOnFlow = false;
						// On a win, ticking stops and the promise resolves. The rewards then go to
						// the platformer service, and finally the local status is set to Finished.
						if (didWin)
						{
							this.RemoveTimerListener();
							internalPromise.Resolve();
							this.PlatformersService.HandleTrailMissionWonWithPrizes(response.MissionReward, response.ReceivedLandmark);
							this.MissionStateModel.Configuration.MissionStatusType = PlayerMissionStatusType.Finished;
						}
						else
						{
							// The status comes from the server response through
							// GetNewMissionStateFromResponse. `_isOnFlow` is already false at this
							// point, so HandleMissionExpired also closes the platformer UI.
							if (this.MissionStateModel.Configuration.MissionStatusType == PlayerMissionStatusType.OutOfDuration)
							{
								this.HandleMissionExpired();
							}
							this.DisplayManager.UseDisplayer<IMissionQuestPanelButtonsDisplayer>(this, (panelButtonsDisplayer) =>
							{
								panelButtonsDisplayer.EnableDisablePanelButtons(true);
							});                        
							internalPromise.Resolve();
						}
					}).Catch((Exception ex) =>
					{
						this.DisplayManager.UseDisplayer<IMissionQuestPanelButtonsDisplayer>(this, (panelButtonsDisplayer) =>
						{
							panelButtonsDisplayer.EnableDisablePanelButtons(true);
						});
						internalPromise.Reject(ex);
					});
				}
				else
				{
					this.DisplayManager.UseDisplayer<IMissionQuestPanelButtonsDisplayer>(this, (panelButtonsDisplayer) =>
					{
						panelButtonsDisplayer.EnableDisablePanelButtons(true);
					});
					// The server answered, but not with OK. The caller gets a generic rejection
					// rather than the response.
					internalPromise.RejectWithGenericException(EXCEPTION_NO_RESPONSE_FROM_SERVER);
				}
			}).Catch((Exception ex) =>
			{
				this.DisplayManager.UseDisplayer<IMissionQuestPanelButtonsDisplayer>(this, (panelButtonsDisplayer) =>
				{
					panelButtonsDisplayer.EnableDisablePanelButtons(true);
				});
				// The original exception is replaced with a fixed message.
				internalPromise.RejectWithGenericException(ERROR_GETTING_SPIN_RESULT);
			});
			return internalPromise;
		}

		private void OnPerksTimerStarted(HashSet<PerkTimerType> startedTimers)
		{
			// Wheel swaps are skipped during a spin, because StartMissionFlow then handles
			// configuration changes itself.
			if (this._isOnFlow || !this.IsMissionActive)
			{
				return;
			}

			if (startedTimers.Contains(PerkTimerType.MissionWheels))
			{
				// If no wheel displayer is available, nothing happens and the new configuration
				// appears the next time the wheel is shown.
				Boolean isManagerAvailable = this.DisplayManager.IsDisplayerAvailable<IMissionQuestWheelDisplayer>();
				if (!isManagerAvailable)
				{
					return;
				}

				this.DisplayManager.UseDisplayer<IMissionQuestWheelDisplayer>(this, (wheelDisplayer) =>
				{
					// The wheel stays disabled until the configuration swap promise resolves.
					// CurrentWheelConfiguration now reflects the started perk.
					wheelDisplayer.EnableWheel(false);
					wheelDisplayer.ChangeWheelConfiguration(this.CurrentWheelConfiguration).Then(() =>
					{
						wheelDisplayer.EnableWheel(true);
					});
				});
			}
		}

		private void OnPerksTimerEnded(HashSet<PerkTimerType> endedTimers)
		{
			if (this._isOnFlow || !this.IsMissionActive)
			{
				return;
			}

			if (endedTimers.Contains(PerkTimerType.MissionWheels))
			{
			}
		}

		/// <summary>
		/// Only positive amounts are included. For example, Keys 50, Energy 0 and PremiumCurrency 3
		/// give {"Coins":50,"Gems":3}.
		/// </summary>
		private Dictionary<String, Int64> GetPrizeDictionaryForAnalytics(BKResource resources)
		{
			Dictionary<String, Int64> dictionary = new Dictionary<String, Int64>();

			if (resources.Keys > 0)
			{
				dictionary.Add("Coins", resources.Keys);
			}
			if (resources.Energy > 0)
			{
				dictionary.Add("Rolls", resources.Energy);
			}
			if (resources.PremiumCurrency > 0)
			{
				dictionary.Add("Gems", resources.PremiumCurrency);
			}

			return dictionary;
		}
		#endregion

		private IPromise<Boolean> StartMissionFlow(ServerResponseSpinMissionWheel response)
		{
			this.MissionQuestFlowStartSignal.Dispatch(response);
			Promise<Boolean> promise = new Promise<Boolean>();
			// The location before this spin is where the animated movement starts, while the model
			// jumps straight to the destination.
			Int32 crntVirtualLocation = this.MissionStateModel.Configuration.CurrentLocation;
			MissionWheelConfig oldWheelConfiguration = this.CurrentWheelConfiguration;
			// A spin wins when it reaches the last index. For example, with a total score of 30,
			// location 25 and a spin of 4, 29 >= 29 is a win.
			Boolean isMissionWin = ((crntVirtualLocation + response.SpinResultValue) >= (this.MissionStateModel.TotalScoreInMission - 1));

			MissionConfiguration newConfigurations = this.GetNewMissionStateFromResponse(this.MissionStateModel.Configuration, response);
			// The model is updated before any animation. From here on,
			// Configuration.CurrentLocation is the destination that InternalMissionFlow walks
			// toward.
			this.MissionStateModel.UpdateState(newState: newConfigurations);

			// Read after the update, so it differs from the old wheel when the spin crosses into
			// the boss section.
			MissionWheelConfig newWheelConfiguration = this.CurrentWheelConfiguration;

			this._totalWheelSpins++;
			this._totalWheelValues += response.SpinResultValue;
			// Counts spins by value. For example, spins 3, 3 and 5 give {"3":2,"5":1}.
			String sectionValue = response.SpinResultValue.ToString();

			if (this._wheelDistribution.ContainsKey(sectionValue))
			{
				this._wheelDistribution[sectionValue]++;
			}
			else
			{
				this._wheelDistribution[sectionValue] = 1;
			}

			// Resources are added to the model now, while ModifyResourcesVisualy shows them only
			// after the movement finishes. Path tile gains go to the land accumulator, and
			// milestone and mission rewards go to the chest accumulator.
			if (!response.GainedPathTileResources.IsZero)
			{
				this.ResourcesModel.UpdateResourceModel(resources: response.GainedPathTileResources);
				this.BKAnalyticsManager.SessionStatistics.AddTotalResourcesEarned(response.GainedPathTileResources);
				this.UpdateAccumulatedResources(response.GainedPathTileResources, _totalGainedResourcesLand);
			}

			if (!response.GainedMileStoneResources.IsZero)
			{
				this.ResourcesModel.UpdateResourceModel(resources: response.GainedMileStoneResources);
				this.UpdateChestAnalytics(response.GainedMileStoneResources, response.ReceivedLandmark != null, isMissionWin);
			}

			if (!response.MissionReward.IsZero)
			{
				this.ResourcesModel.UpdateResourceModel(resources: response.MissionReward);
				this.UpdateChestAnalytics(response.MissionReward, response.ReceivedLandmark != null, isMissionWin);
			}

			// A null gained energy counts as 0.
			this._totalJuiceEarnedLand += response.GainedMissionEnergy ?? 0;

			this.BKAnalyticsManager.SessionStatistics.IncrementTotalWheelSpins();
			this.BKAnalyticsManager.SessionStatistics.AddTotalWheelsValue(response.SpinResultValue);

			if (isMissionWin)
			{
				// The end event is sent before the animation plays, using the analytics as they
				// stand now.
				this.SendMissionEndAnalyticsEvent();
			}

			DisplayManager.UseDisplayer<IMissionQuestWheelDisplayer>(this, (wheelDisplayer) => 
			{
				MissionWheelSpinResult wheelSpinResult = new MissionWheelSpinResult()
				{
					Value = response.SpinResultValue,
					SlotIndex = response.SpinSlotIndex
				};

				// Order: stop the wheel on the server's slot, walk from the old location with 0
				// steps done, show resources, add gained energy, swap the wheel if it changed,
				// then signal the end and resolve with the result.
				wheelDisplayer.StopSpinningWheelOnResult(wheelSpinResult).Then(() => 
				{
					InternalMissionFlow(response, crntVirtualLocation, 0).Then((didWin) => 
					{
						this.ResourcesModel.ModifyResourcesVisualy();

						if (response.GainedMissionEnergy != null)
						{
							this.PlatformersService.UpdateEnergy(response.GainedMissionEnergy.Value, null, null);
						}

						// Compares the wheels captured before and after the model update in this
						// method, not at the time of the callback.
						Boolean didChangeConfigurations = !newWheelConfiguration.Equals(oldWheelConfiguration);
						Action innerPromiseAction = () =>
						{
							this.MissionQuestFlowEndedSignal.Dispatch(didChangeConfigurations);
							promise.Resolve(didWin);
						};

						if (didChangeConfigurations)
						{
							wheelDisplayer.ChangeIcon(this.MissionStateModel.IsEndSection);
							wheelDisplayer.ChangeWheelConfiguration(newWheelConfig: this.CurrentWheelConfiguration).Then(innerPromiseAction).Catch((Exception e) =>
							{
								promise.Reject(e);
							});
						}
						else
						{
							innerPromiseAction();
						}
					}).Catch((e) => 
					{
						promise.Reject(e);
					});
				}).Catch((e) => 
				{
					promise.Reject(e);							
				});
			});

			return promise;
		}

        /// <summary>
        /// Sends one chest event per reward, with the current section index and positive-only
        /// amounts. The landmark and win flags are set only when true. The reward is also added to
        /// the session and chest totals.
        /// </summary>
        private void UpdateChestAnalytics(BKResource prize, Boolean hasLandmark, Boolean hasFinished)
        {
            BKAnalyticsMissionQuestChestWon analyticsEvent = new BKAnalyticsMissionQuestChestWon(this.MissionStateModel.GetCurrentSectionIndex(), GetPrizeDictionaryForAnalytics(prize));
            if (hasLandmark)
            {
                analyticsEvent.LandmarksWon = true;
            }

            if (hasFinished)
            {
                analyticsEvent.MissionWon = hasFinished;
            }

			this.BKAnalyticsManager.SendSessionEvent(analyticsEvent);
			this.BKAnalyticsManager.SessionStatistics.AddTotalResourcesEarned(prize);
            this.UpdateAccumulatedResources(prize, _totalGainedResourcesChest);
        }

        /// <summary>
        /// Returns the distance to the next section boundary from oldLocation + stepsDone, minus
        /// one. A zero result is replaced by the distance measured from one tile further on.
        /// </summary>
        private Int32 StepsTillMilestonePrizeAfterLocation(Int32 oldLocation, Int32 stepsDone, Boolean isBossTransition)
        {
            Int32 newLocation = oldLocation + stepsDone;
            Int32 stepsTillMilestonePrize = this.MissionStateModel.GetStepsTillNextSectionAfterLocation(newLocation) - 1;
            if (stepsTillMilestonePrize == 0)
            {
                stepsTillMilestonePrize = this.MissionStateModel.GetStepsTillNextSectionAfterLocation(newLocation + 1) - 1;
            }
            return stepsTillMilestonePrize;
        }

        #region Internal When Necessary
        private IPromise<Boolean> InternalMissionFlow(ServerResponseSpinMissionWheel response, Int32 oldLocation, Int32 stepsDone)
        {
            // Base case: the virtual location has reached the model's destination, so there is
            // nothing left to animate.
            if ((stepsDone + oldLocation) == this.MissionStateModel.Configuration.CurrentLocation)
            {
                return Promise<Boolean>.Resolved(false);
            }

            Promise<Boolean> promise = new Promise<Boolean>();
            Int32 currentVirtualLocation = oldLocation + stepsDone;
            // movementLeft is the distance from the virtual location to the destination, which was
            // set by StartMissionFlow.
            Int32 movementLeft = this.MissionStateModel.Configuration.CurrentLocation - currentVirtualLocation;
            Boolean isBossTransition = WillTransitionFromPathToBoss(oldLocation, movementLeft);
            Int32 stepsTillMilestonePrize = StepsTillMilestonePrizeAfterLocation(oldLocation, stepsDone, isBossTransition);
            // Each leg stops at the next milestone or at the destination, whichever is nearer. For
            // example, with old 5, destination 12 and a milestone 4 steps away, the leg moves 4,
            // plays the prize, then recurses from 5 with 4 steps done, leaving 3 to go.
            Boolean didPassMilestonePrize = (stepsTillMilestonePrize <= movementLeft);
            Int32 nextStepsToTake = Math.Min(movementLeft, stepsTillMilestonePrize);
            // True when this leg ends at the destination or the model is in the end section. Only
            // then does the progress data carry energy, path resources and the slot.
            Boolean didWin = (currentVirtualLocation + nextStepsToTake) == this.MissionStateModel.Configuration.CurrentLocation || this.MissionStateModel.IsEndSection;

            // Uses the wheel that is current after the model update, so the slot index is looked
            // up in the new configuration.
            WheelSlot slot = this.CurrentWheelConfiguration.GetSlotForIndex(response.SpinSlotIndex);

            MissionQuestProgressData progressData = new MissionQuestProgressData()
            {
                Progress = nextStepsToTake,
                GainedMissionEnergy = didWin ? this.GetValidatedGainedMissionEnergy(response.GainedMissionEnergy) : null,
                GainedPathTileResources = didWin ? response.GainedPathTileResources : BKResource.Zero,
                Slot = didWin ? slot : null
            };

            MilestoneData currentMilestone = this.MissionStateModel.GetSectionForLocation(this.MissionStateModel.Configuration.CurrentLocation);
            MilestoneData virtualMilestone = this.MissionStateModel.GetSectionForLocation(currentVirtualLocation);

            // The animation is chosen by the milestone type of the destination location, not of
            // the virtual location.
            Func<MissionQuestProgressData, IPromise> action = this.MissionQuestMilestoneMapper.GetProgressActionForMilestoneType(currentMilestone.Type);
            action(progressData).Then(() =>
            {
                if (didPassMilestonePrize)
                {
                    // A non-zero mission reward marks the final prize, which is then shown instead
                    // of the milestone resources.
                    Boolean isMissionWin = !response.MissionReward.IsZero;
                    BKResource prize = isMissionWin ? response.MissionReward : response.GainedMileStoneResources;
                    LandmarkData landmarkData = response.ReceivedLandmark;

                    this.PlatformersService.PlayMissionMilestonePrize(isMissionWin, virtualMilestone, prize, landmarkData, response.Stickers).Then(() =>
                            {
                                return InternalMissionFlow(response, currentVirtualLocation, nextStepsToTake);
                            }).Then((Boolean wonMilestone) =>
                            {
                                // Resolves with whether this prize was the mission reward,
                                // whatever the recursive legs returned.
                                promise.Resolve(isMissionWin);
                            }).Catch((Exception e) =>
                            {
                                promise.Reject(e);
                            });
                }
                else
                {
                    // No milestone was passed, so this leg was the last one and the result is
                    // false.
                    promise.Resolve(false);
                }

            }).Catch((Exception e) =>
            {
                promise.Reject(e);
            });

            return promise;
        }
        #endregion

        /// <summary>
        /// Reached from OnTimerTick and from a lost spin that ends OutOfDuration. Timer ticks stop
        /// and listeners are told the model changed.
        /// </summary>
        private void HandleMissionExpired()
        {
            RemoveTimerListener();
            this.MissionStateModel.Configuration.MissionStatusType = PlayerMissionStatusType.OutOfDuration;
            this.MissionStateModel.MissionDataUpdatedSignal.Dispatch();
            if (!this._isOnFlow)
            {
                this.CloseUIPanelSignal.Dispatch(UIPanelType.PlatformerUI, null);
            }
        }

        private Nullable<Int32> GetValidatedGainedMissionEnergy(Nullable<Int32> gainedMissionEnergy)
        {
            // A gain of zero is turned into null, so zero and missing energy are treated alike by
            // the progress animation.
            if (gainedMissionEnergy != null && gainedMissionEnergy.Value == 0)
            {
                return null;
            }

            return gainedMissionEnergy;
        }

        /// <summary>
        /// True when the clamped destination is at or past the first boss tile while the start is
        /// still on the path. For example, with 10 path tiles, old 8 and delta 3, the destination
        /// 11 &gt;= 10 gives true.
        /// </summary>
        private Boolean WillTransitionFromPathToBoss(Int32 oldLocation, Int32 deltaLocation)
        {
            Int32 newLocation = Mathf.Min(oldLocation + deltaLocation, this.MissionStateModel.TotalScoreInMission - 1);
            Boolean isOldLocationOnPath = !(this.MissionStateModel.GetSectionForLocation(oldLocation) == this.MissionStateModel.BossSection);
            if (newLocation >= this.MissionStateModel.TotalPathTilesInMission && isOldLocationOnPath)
            {
                return true;
            }
            return false;
        } 

        private MissionConfiguration GetNewMissionStateFromResponse(MissionConfiguration oldConfiguration, ServerResponseSpinMissionWheel newData)
        {
            // Clamped to the last index. For example, location 27, spin 6 and total 30 give
            // min(33, 29) = 29.
            Int32 newLocation = Mathf.Min(oldConfiguration.CurrentLocation + newData.SpinResultValue, this.MissionStateModel.TotalScoreInMission - 1);
            MissionConfiguration newConfig = new MissionConfiguration()
            {
                MissionId = oldConfiguration.MissionId,
                PlatformerId = oldConfiguration.PlatformerId,
                MissionEnergy = newData.MissionEnergy - (newData.GainedMissionEnergy ?? 0),
                NextPathTileRewards = newData.NextPathTileRewards,
                CurrentLocation = newLocation,
                MissionStatusType = newData.MissionStatusType,
                Milestones = oldConfiguration.Milestones,
                RemainingTimeInSec = oldConfiguration.RemainingTimeInSec,
                MissionRewardResources = oldConfiguration.MissionRewardResources,
                MissionRewardLandmark = oldConfiguration.MissionRewardLandmark,
                RewardPackStyleId = oldConfiguration.RewardPackStyleId,
                StickersOfRarityText = oldConfiguration.StickersOfRarityText,
                StickerRarity = oldConfiguration.StickerRarity,
                StickerCount = oldConfiguration.StickerCount,
                BossWheel = oldConfiguration.BossWheel,
                PathWheel = oldConfiguration.PathWheel
            };
            return newConfig;
        }

        private void OnTimerTick()
        {
            // The check is strict, so exactly zero seconds does not expire the mission on this
            // tick. The tick event still fires after an expiry.
            if (this.RemainingMissionTimeInSeconds < 0)
            {
                this.HandleMissionExpired();
            }

            this.MissionTimerTicked.SafeInvoke();
            // Fires once, passing the platformer service's time to end.
            if (!this.IsMissionTimerVisible && RemainingMissionTimeInSeconds <= this._showBarTimeInSeconds)
            {
                this.IsMissionTimerVisible = true;

                this.MissionQuestShowBarTimerSignal.Dispatch(this.PlatformersService.TimeToEnd);
            }
        }

        private static Action<IMissionQuestPanelButtonsDisplayer> cmd;
    }
}
