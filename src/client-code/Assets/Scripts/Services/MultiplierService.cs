/*
 * Holds the dice roll multiplier settings, the one currently selected, and whether the player has
 * passed the multiplier intro. Initialize sorts the settings by Multiplier value, builds an id
 * lookup, applies the requested multiplier, reads the saved intro flag and dispatches
 * ServiceInitializedSignal. It then listens to perk timers: when the UnlockNextMultiplier timer
 * starts, the service reinitializes with the timer's Free settings and keeps the current id. When
 * that timer ends, it reinitializes with the Default settings and selects the 1x multiplier. Most
 * members read _settings or _settingsDictionary, so Initialize has to run first.
 */
using System.Collections.Generic;
using System.Linq;
using BoardKings.LoginSettings;
using BoardKings.Logs;
using BoardKings.Multipliers;
using BoardKings.Progression;
using DataObjects.Timers;
using MideRel.Extensions;
using MideRel.Logs;
using MideRel.SaveManger;
using strange.extensions.signal.impl;

namespace BoardKings.Services
{
    public class MultiplierService : IMultiplierService
    {
        public const int DEFAULT_ROLL_MULTIPLICATION = 1;

        private const string NOT_INITIALIZED_ERROR = "Multiplier Service was not initialized properly";
        private const string MULTIPLIER_LOCKED_ERROR = "Multiplier {0} is locked";
        private const string DUPLICATE_ID_ERROR = "Such multiplier id already exists {0}";
        private const string PASSED_INTRO_SAVE = "passed_multiplier_intro";

        /// <summary>
        /// Fallback for an empty setup or an unknown id. Its Multiplier equals
        /// DEFAULT_ROLL_MULTIPLICATION, so it also sets the baseline for MaxMultiplierAvailable.
        /// </summary>
        private static readonly MultiplierSetting DefaultMultiplier = new MultiplierSetting
        {
            Multiplier = DEFAULT_ROLL_MULTIPLICATION,
            MultiplierId = 0,
            Title = "HOP",
            Color = "#CD4A59FF"
        };

        /// <summary>
        /// Starts at -1, so the first SetCurrentMultiplier for any id 0 or above goes through the
        /// change path even without force.
        /// </summary>
        private int _currentMultiplierId = -1;
        private Dictionary<int, MultiplierSetting> _settingsDictionary;
        private List<MultiplierSetting> _settings;
        private MultiplierSetting _currentMultiplier;
        private readonly Signal _serviceInitializedSignal = new Signal();
        private readonly Signal<int> _unlockedNewMultiplierSignal = new Signal<int>();
        private readonly Signal _changedMultiplierSignal = new Signal();
        private bool _passedIntro;
        
        #region Dependencies

        [Inject]
        public IBKLoggingService LoggingService { get; private set; }
        [Inject]
        public IProgressionService ProgressionService { get; private set; }
        [Inject]
        public IPerksTimersService PerksTimersService { get; private set; }

        #endregion

        #region Public Api

        public int CurrentMultiplierId => _currentMultiplierId;

        /// <summary>
        /// int.MaxValue means no upcoming unlock, either because multipliers are not available or
        /// because no setting is still locked.
        /// </summary>
        public int NextMultiplierUnlockLevel =>
            MultipliersAvailable ? NextMultiplierToUnlock?.UnlockLevel ?? int.MaxValue : int.MaxValue;

        public int AvailableMultipliersCount => _settings.Count;

        public MultiplierSetting CurrentMultiplier => _currentMultiplier ?? DefaultMultiplier;

        /// <summary>
        /// The first match in Multiplier order, not in unlock order. UnlockLevel &gt; level - 1
        /// means UnlockLevel &gt;= level. At level 5 with unlock levels 1, 3, 5, 8, the setting
        /// unlocking at 5 is returned.
        /// </summary>
        public MultiplierSetting NextMultiplierToUnlock => !MultipliersAvailable
            ? null
            : _settings.FirstOrDefault(setting => setting.UnlockLevel > ProgressionService.ProgressionLevel - 1);

        /// <summary>
        /// Returns the highest-valued setting the player has unlocked (UnlockLevel &lt;=
        /// ProgressionLevel). Because the comparison is strictly greater, a setting only replaces
        /// the 1x default when its value is above 1.
        /// </summary>
        public MultiplierSetting MaxMultiplierAvailable
        {
            get
            {
                var maxMultiplier = DefaultMultiplier;
                if (_settings.IsNullOrEmpty())
                {
                    return maxMultiplier;
                }
                
                for (int i = 0; i < _settings.Count; i++)
                {
                    if (_settings[i].UnlockLevel <= ProgressionService.ProgressionLevel && _settings[i].Multiplier > maxMultiplier.Multiplier)
                    {
                        maxMultiplier = _settings[i];
                    }
                }

                return maxMultiplier;
            }
        }

        public List<MultiplierSetting> MultiplierSettings => _settings;

        public Signal ServiceInitializedSignal => _serviceInitializedSignal;

        public Signal<int> UnlockedNewMultiplierSignal => _unlockedNewMultiplierSignal;

        public Signal ChangedMultiplierSignal => _changedMultiplierSignal;

        /// <summary>
        /// Needs at least two settings plus a 1x setting whose ShowLevel the player has reached. A
        /// null settings list becomes just the default in Initialize, so it reads as unavailable.
        /// </summary>
        public bool MultipliersAvailable
        {
            get
            {
                if (_settings == null || _settings.Count <= 1)
                {
                    return false;
                }
                
                var multiplierZero = _settings.Find(multiplier => multiplier.Multiplier == DEFAULT_ROLL_MULTIPLICATION);
                return multiplierZero != null && multiplierZero.ShowLevel <= ProgressionService.ProgressionLevel;
            }
        }

        /// <summary>
        /// Only a change from false to true is stored and saved as 1. Setting it to false is
        /// ignored, so once passed it stays passed.
        /// </summary>
        public bool DidPassIntro
        {
            get => _passedIntro;
            set
            {
                if (value && !_passedIntro)
                {
                    _passedIntro = value;
                    JellySaveManager.SaveInt(PASSED_INTRO_SAVE, 1);
                }
            }

        }

        public MultiplierOutOfRollsStrategy OutOfRollsStrategy { get; private set; }

        /// <summary>
        /// Called again by ReInitService with forceInit true, so the current id is reapplied and
        /// ChangedMultiplierSignal fires even if the id is unchanged.
        /// </summary>
        public void Initialize(List<MultiplierSetting> settings, int currentMultiplierId, MultiplierOutOfRollsStrategy outOfRollsStrategy, bool forceInit = false)
        {
            // Removes the timer listeners first, so the AddListener calls at the end do not stack
            // handlers when Initialize runs more than once.
            RemovePerkTimerListeners();
            // Sorting by Multiplier ascending is what lets NextMultiplierToUnlock take the first
            // match. OrderBy is stable, so settings with equal values keep their input order.
            _settings = (settings ?? new List<MultiplierSetting>(){DefaultMultiplier}).OrderBy(setting => setting.Multiplier)
                .ToList();
            OutOfRollsStrategy = outOfRollsStrategy;
            SetupLookupDictionary();
            SetCurrentMultiplier(currentMultiplierId, forceInit);
            _passedIntro = JellySaveManager.Load(PASSED_INTRO_SAVE, 0) == 1;
            _serviceInitializedSignal.Dispatch();

            PerksTimersService.TimerStarted.AddListener(OnPerksTimerStarted);
            PerksTimersService.TimerEnded.AddListener(OnPerksTimerEnded);
        }

        /// <summary>
        /// Returns null for an id that is not in the lookup.
        /// </summary>
        public MultiplierSetting GetMultiplier(int id)
        {
            _settingsDictionary.TryGetValue(id, out var multiplierSetting);
            return multiplierSetting;
        }

        /// <summary>
        /// Three outcomes. An unknown id falls back to the default and logs an error. A locked id
        /// logs an error and keeps the previous selection. An unlocked id is selected. Only the
        /// last one dispatches ChangedMultiplierSignal.
        /// </summary>
        public void SetCurrentMultiplier(int id, bool force = false)
        {
            if (_currentMultiplierId == id && !force)
            {
                return;
            }
            
            // The fallback sets the id to DefaultMultiplier.MultiplierId (0), but no signal is
            // sent.
            if (!_settingsDictionary.ContainsKey(id))
            {
                _currentMultiplier = DefaultMultiplier;
                _currentMultiplierId = DefaultMultiplier.MultiplierId;
                
                LoggingService.Log(NOT_INITIALIZED_ERROR, LogLevelType.Error);
                return;
            }

            if (ProgressionService.ProgressionLevel < _settingsDictionary[id].UnlockLevel)
            {
                LoggingService.Log(string.Format(MULTIPLIER_LOCKED_ERROR, id), LogLevelType.Error);
                return;
            }
            _currentMultiplierId = id;
            _currentMultiplier = _settingsDictionary[id];
            
            ChangedMultiplierSignal.Dispatch();
        }

        /// <summary>
        /// Reverts to the Default settings from the timer data and selects the 1x setting's id. If
        /// no setting has value 1, it uses the default's id.
        /// </summary>
        private void OnPerksTimerEnded(HashSet<PerkTimerType> perkTimerTypes)
        {
            if (!perkTimerTypes.Contains(PerkTimerType.UnlockNextMultiplier))
            {
                return;
            }

            var multiplierZero = _settings.FirstOrDefault(setting => setting.Multiplier == DEFAULT_ROLL_MULTIPLICATION) ?? DefaultMultiplier;
            
            if (PerksTimersService.GetPerkTimerDataOfType(PerkTimerType.UnlockNextMultiplier) is MultiplierTimerData multiplierTimerData)
            {
                ReInitService(multiplierTimerData.Default, multiplierZero.MultiplierId);
            }
        }

        /// <summary>
        /// Keeps the current id while switching to the Free settings. SetCurrentMultiplier keeps
        /// its checks, so an id missing from the new list falls back to the default.
        /// </summary>
        private void OnPerksTimerStarted(HashSet<PerkTimerType> perkTimerTypes)
        {
            if (!perkTimerTypes.Contains(PerkTimerType.UnlockNextMultiplier))
            {
                return;
            }

            if (PerksTimersService.GetPerkTimerDataOfType(PerkTimerType.UnlockNextMultiplier) is MultiplierTimerData multiplierTimerData)
            {
                ReInitService(multiplierTimerData.Free, _currentMultiplierId);
            }
        }

        /// <summary>
        /// Null or empty settings are ignored, leaving the current configuration and listeners as
        /// they are.
        /// </summary>
        private void ReInitService(List<MultiplierSetting> settings, int multiplierId)
        {
            if (settings.IsNullOrEmpty())
            {
                return;
            }
            
            Initialize(settings, multiplierId, OutOfRollsStrategy, true);
        }

        private void RemovePerkTimerListeners()
        {
            PerksTimersService.TimerStarted.RemoveListener(OnPerksTimerStarted);
            PerksTimersService.TimerEnded.RemoveListener(OnPerksTimerEnded);
        }

        #endregion

        /// <summary>
        /// Rebuilt from scratch on every Initialize. For duplicate ids, the first one in sorted
        /// order wins and each later one is logged as an error.
        /// </summary>
        private void SetupLookupDictionary()
        {
            _settingsDictionary = new Dictionary<int, MultiplierSetting>();
            if (_settings != null)
            {
                foreach (var multiplierSetting in _settings)
                {
                    if (!_settingsDictionary.ContainsKey(multiplierSetting.MultiplierId))
                    {
                        _settingsDictionary.Add(multiplierSetting.MultiplierId, multiplierSetting);
                    }
                    else
                    {
                        LoggingService.Log(string.Format(DUPLICATE_ID_ERROR, multiplierSetting.MultiplierId),
                            LogLevelType.Error);
                    }
                }
            }
        }
    }
}
