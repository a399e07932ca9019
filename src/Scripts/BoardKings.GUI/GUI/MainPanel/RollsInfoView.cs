/*
 * Drives the main screen's rolls panel: a countdown to the next refill, the refill amount, an
 * optional hyper power section, and a bonus tab for up to two active perks. SetRollsInfoType
 * counts the three perk flags, maps them to one or two visual types, copies each type's configured
 * title, icon and color into the single or double component set, and sizes the energy bar.
 * UpdateNextRollLabel refreshes the texts from the energy timer and toggles hyper power, which
 * resizes the bonus tab and starts or stops particles. _isBonusActive, set by SetRollsInfoType,
 * decides whether ShowTimer also drives the bonus animator.
 */
using System;
using System.Linq;
using BoardKings.Services;
using BoardKings.Timing;
using BoardKings.Timing.Timer;
using BoardKings.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.MainPanel
{
     /// <summary>
     /// Controls the behavior of the Rolls info section in the Main Screen.
     /// </summary>
     public class RollsInfoView : MonoBehaviour
     {
          /// <summary>
          /// Visual variant of the bonus tab; Normal means no perk, and SetRollsSingleInfo hides
          /// the tab for it.
          /// </summary>
          public enum RollsViewType
          {
               Normal,
               FasterClaims,
               LargerClaims,
               MoreCapacity
          }

          /// <summary>
          /// Inspector-configured look for one variant; entries in _bonusSettings are matched by
          /// type, and the first match wins.
          /// </summary>
          [Serializable]
          private class RollsBonusVisualData
          {
               public RollsViewType type;
               public string        Title;
               public Sprite        Icon;
               public Color         Color;
          }
          
          /// <summary>
          /// UI slots one bonus is drawn into; DescriptionLabel may be left unassigned, but Icon
          /// and Background must be set.
          /// </summary>
          [Serializable]
          private class RollsBonusComponents
          {
               public Text  DescriptionLabel;
               public Image Icon;
               public Image Background;
          }
          
          /// <summary>
          /// Minutes and seconds, zero-padded to two digits; hours are not shown, so 1h 05m 09s
          /// displays as 05:09.
          /// </summary>
          private const string TIMER_MORE_ROLL_IN                 = "{0:D2}:{1:D2}";
          private const string AMOUNT_ROLL_SINGLE_RECEIVE_FORMAT  = "{0} ROLL IN";
          private const string AMOUNT_ROLLS_PLURAL_RECEIVE_FORMAT = "{0} ROLLS IN";
          private const string HYPER_ENDING_LABEL                 = "ENDING";
          private const string HYPER_POWER_LABEL                  = "HYPER POWER";
          /// <summary>
          /// Subtracted from the rolls timer width when the bonus tab is sized with hyper power
          /// hidden.
          /// </summary>
          private const int    BONUS_WIDTH_OFFSET                 = 10;
          
          [SerializeField] private Image _timerBackground;
          [SerializeField] private Text _timerLabel;
          [SerializeField] private Text _rollAmountLabel;
          
          [SerializeField] private GameObject _singleTab;
          [SerializeField] private GameObject _doubleTab;
          [SerializeField] private GameObject _timerTab;

          [SerializeField] private EngageButton.EnergyBarView _energyBar;
          
          [Header("Hyper Power")]
          [SerializeField] private GameObject          _hyperPower;
          [SerializeField] private Text                _hyperPowerTimeText;
          [SerializeField] private Text                _hyperPowerRegenerationText;
          [SerializeField] private ParticleSystem[]    _particles;

          [Header("Bonus")]
          [SerializeField] private Animator _bonusAnimator;
          /// <summary>
          /// Cached hash of the animator's Cycle parameter, which ShowTimer sets only while a bonus
          /// is active.
          /// </summary>
          private static readonly int CYCLE_HASH = Animator.StringToHash("Cycle");
        
          [SerializeField] private RollsBonusVisualData[] _bonusSettings;
          /// <summary>
          /// Label color used when no bonus applies; SetRollsInfoType resets both labels to it
          /// before any bonus color is applied.
          /// </summary>
          [SerializeField] private Color                  _bonuslessTimerColor;
          
          [SerializeField] private  GameObject             _bonusTab;
          [SerializeField] private  RollsBonusComponents   _singleModeComponents;
          [SerializeField] private  RollsBonusComponents   _firstDoubleModeComponents;
          [SerializeField] private  RollsBonusComponents   _secondDoubleModeComponents;
          /// <summary>
          /// True when at least one perk is active; written by SetRollsInfoType and read by
          /// ShowTimer.
          /// </summary>
          private                   bool                   _isBonusActive;
          private                   RectTransform          _bonusTabRectTransform;
          private                   RectTransform          _hyperPowerRectTransform;
          private                   RectTransform          _rollsTimerRectTransform;
        
          public bool IsVisible
          {
               // Reflects only this object's own active flag, unlike ShowTimer, which checks
               // activeInHierarchy.
               get { return gameObject.activeSelf; }
               set { gameObject.SafeSetActive(value); }
          }
        
          public bool IsEnergyFull { get; set; }

          private void Awake()
          {
               _bonusTab.SafeSetActive(false);
               // The rect transforms must be cached before ShowHideHyperPower runs, since it reads
               // them to size the bonus tab; each cast yields null if the transform is not a
               // RectTransform.
               _bonusTabRectTransform   = _bonusTab.transform     as RectTransform;
               _hyperPowerRectTransform = _hyperPower.transform   as RectTransform;
               _rollsTimerRectTransform = _timerBackground.rectTransform;
               ShowHideHyperPower(false);
          }

          public void SetRollsInfoType(IActivePerks activePerks, bool isCapacityBigger)
          {
               int activeBonusesCount = GetActiveBonusesCount(activePerks);
               _isBonusActive             = activeBonusesCount > 0;
               _timerBackground.enabled   = _isBonusActive;
               // SetVisualDataIntoComponentSet overrides this color when a bonus is drawn, so the
               // reset only sticks when no bonus is shown.
               _rollAmountLabel.color     = _timerLabel.color = _bonuslessTimerColor;
               
               // The count ranges from 0 to 3; three active perks still use the two-slot layout,
               // so one of them is not displayed.
               switch (activeBonusesCount)
               {
                    case 1:
                         RollsViewType singleType;
                         GetRollsSingleBonusType(activePerks, out singleType);
                         SetRollsSingleInfo(singleType);
                         break;
                    case 2:
                    case 3:
                         RollsViewType type1;
                         RollsViewType type2;
                         GetRollsDoubleBonusType(activePerks, out type1, out type2);
                         SetRollsMultiInfo(type1, type2);
                         break;
                    default:
                         _bonusTab.SafeSetActive(false);
                         break;
               }
               // With null perks the bar stays Normal even if isCapacityBigger is true.
               if ((activePerks != null) && (activePerks.SuperEnergyBaseActive || isCapacityBigger))
                    _energyBar.SetSize(EngageButton.EnergyBarView.EnergyBarSizeType.SuperSize);
               else
                    _energyBar.SetSize(EngageButton.EnergyBarView.EnergyBarSizeType.Normal);
          }

          public void ShowTimer(bool show)
          {
               // Does nothing while the view or a parent is inactive, so the timer tab and
               // animator keep their previous state.
               if (!gameObject.activeInHierarchy)
                    return;
               _timerTab.SafeSetActive(show);
               if (_isBonusActive)
                    _bonusAnimator.SetBool(CYCLE_HASH, show);
          }

          public void UpdateNextRollLabel(IReadOnlyCyclicTimer energyTimer, int refillTick, long? endHyperPowerTimestamp = null)
          {
               TimeSpan timeToNextRoll = energyTimer.TimeToNextTick;
               
               string formattedTimeToNextRoll   = string.Format(TIMER_MORE_ROLL_IN, timeToNextRoll.Minutes, timeToNextRoll.Seconds);
               // Singular wording only for exactly one roll; 0 or 5 give "0 ROLLS IN" or "5 ROLLS
               // IN".
               string robotRefilWithTimerString = string.Format(refillTick == 1 ? AMOUNT_ROLL_SINGLE_RECEIVE_FORMAT : AMOUNT_ROLLS_PLURAL_RECEIVE_FORMAT, refillTick);
               
               _rollAmountLabel.text = robotRefilWithTimerString;
               _timerLabel.text      = formattedTimeToNextRoll;
               
               // A null timestamp hides the hyper power section and leaves its texts untouched.
               ShowHideHyperPower(endHyperPowerTimestamp != null);
               
               if (endHyperPowerTimestamp != null)
               {
                    TimeSpan timeToHyperEnd = TimestampUtil.GetTimeSpanBetweenNowAndTimestamp(endHyperPowerTimestamp.Value);
                    // Once the end time has passed, the remaining span is zero or negative and
                    // ENDING replaces the countdown.
                    _hyperPowerTimeText.text = timeToHyperEnd > TimeSpan.Zero ? timeToHyperEnd.ToTimerDisplayFormat(false) : HYPER_ENDING_LABEL;
                    // With full energy no refill is pending, so the label names the mode;
                    // otherwise it joins both strings, e.g. "3 ROLLS IN 04:07".
                    _hyperPowerRegenerationText.text = IsEnergyFull ? HYPER_POWER_LABEL : $"{robotRefilWithTimerString} {formattedTimeToNextRoll}";
               }
          }

          private void SetRollsSingleInfo(RollsViewType infoType)
          {
               if (infoType == RollsViewType.Normal)
               {
                    _bonusTab.SafeSetActive(false);
                    return;
               }
               
               _singleTab.SafeSetActive(true);
               _doubleTab.SafeSetActive(false);

               // If no setting matches, the method returns with the single tab active but the
               // bonus tab left as it was.
               RollsBonusVisualData currentType = _bonusSettings.FirstOrDefault(setting => setting.type == infoType);
               if (currentType == null)
                    return;
               
               SetVisualDataIntoComponentSet(currentType, _singleModeComponents);
               _bonusTab.SafeSetActive(true);
          }

          private void SetRollsMultiInfo(RollsViewType type1, RollsViewType type2)
          {
               _singleTab.SafeSetActive(false);
               _doubleTab.SafeSetActive(true);

               // The first bonus is drawn before the second is looked up; if either lookup fails,
               // the bonus tab is not switched on.
               RollsBonusVisualData currentType = _bonusSettings.FirstOrDefault(setting => setting.type == type1);
               if (currentType == null)
                    return;
               SetVisualDataIntoComponentSet(currentType, _firstDoubleModeComponents);
               
               currentType = _bonusSettings.FirstOrDefault(setting => setting.type == type2);
               if (currentType == null)
                    return;
               // Each call recolors the shared labels, so the second bonus's color is the one left
               // on them.
               SetVisualDataIntoComponentSet(currentType, _secondDoubleModeComponents);
               _bonusTab.SafeSetActive(true);
          }

          private void ShowHideHyperPower(bool doShow)
          {
               _hyperPower.SafeSetActive(doShow);
               
               // Example: with hyper power hidden and a timer 200 wide, the bonus tab becomes 190
               // wide; when shown, it copies the hyper power section's width.
               float tabWidth = doShow ? _hyperPowerRectTransform.sizeDelta.x : _rollsTimerRectTransform.sizeDelta.x - BONUS_WIDTH_OFFSET;
               
               _bonusTabRectTransform.sizeDelta = new Vector2(tabWidth, _bonusTabRectTransform.sizeDelta.y);

               // The true argument makes Play and Stop include each system's child particle
               // systems.
               foreach (ParticleSystem fx in _particles)
               {
                    if (doShow)
                         fx.Play(true);
                    else
                         fx.Stop(true);
               }
          }
          
          private void SetVisualDataIntoComponentSet(RollsBonusVisualData visualData, RollsBonusComponents componentSet)
          {
               componentSet.Icon.sprite           = visualData.Icon;

               if (componentSet.DescriptionLabel != null)
                    componentSet.DescriptionLabel.text = visualData.Title;

               componentSet.Background.color = visualData.Color;
               _rollAmountLabel.color        = _timerLabel.color = visualData.Color;
          }
          
          /// <summary>
          /// Null perks count as zero, which sends SetRollsInfoType to its hide branch.
          /// </summary>
          private int GetActiveBonusesCount(IActivePerks activePerks)
          {
               if (activePerks == null)
                    return 0;
               int result = 0;
               if (activePerks.SuperRefillAmountActive)
                    ++result;
               if (activePerks.SuperRefillDurationActive)
                    ++result;
               if (activePerks.SuperEnergyBaseActive)
                    ++result;
               return result;
          }
          
          /// <summary>
          /// Only reached when exactly one flag is set, so the if-order acts only as a fallback; no
          /// flag set gives Normal.
          /// </summary>
          private void GetRollsSingleBonusType(IActivePerks activePerks, out RollsViewType viewType)
          {
               if (activePerks.SuperRefillAmountActive)
                    viewType = RollsViewType.LargerClaims;
               else if (activePerks.SuperRefillDurationActive)
                    viewType = RollsViewType.FasterClaims;
               else if (activePerks.SuperEnergyBaseActive)
                    viewType = RollsViewType.MoreCapacity;
               else
                    viewType = RollsViewType.Normal;
          }
          
          /// <summary>
          /// The checks are not exclusive, and later pairs overwrite earlier ones. With all three
          /// perks, the first check sets LargerClaims/FasterClaims, the second
          /// MoreCapacity/FasterClaims, and the third leaves MoreCapacity/LargerClaims, so
          /// FasterClaims is not shown.
          /// </summary>
          private void GetRollsDoubleBonusType(IActivePerks activePerks, out RollsViewType type1, out RollsViewType type2)
          {
               type1 = type2 = RollsViewType.Normal;
               if ( activePerks.SuperRefillAmountActive && activePerks.SuperRefillDurationActive )
               {
                    type1 = RollsViewType.LargerClaims;
                    type2 = RollsViewType.FasterClaims;
               }
               if ( activePerks.SuperRefillDurationActive && activePerks.SuperEnergyBaseActive )
               {
                    type1 = RollsViewType.MoreCapacity;
                    type2 = RollsViewType.FasterClaims;
               }

               if (activePerks.SuperEnergyBaseActive && activePerks.SuperRefillAmountActive)
               {
                    type1 = RollsViewType.MoreCapacity;
                    type2 = RollsViewType.LargerClaims;
               }
          }
     }
}
