/*
 * Shows one building quest as a reusable UI cell and routes its purchase click to the mission
 * panel delegate. SetSlice is the entry point and resets the whole cell each time, because the
 * district scroll item reuses slices between loads. It sets the district graphics, the building
 * sprite once its promise resolves, the level label, the badge and a single action button. It also
 * stores two callbacks in the MissionData. After OnClick hands the data to the delegate, the
 * accept callback locks further clicks and tells the chosen button, and the reject callback
 * unlocks them.
 */
using System;
using BoardKings.Building;
using BoardKings.Economy;
using BoardKings.GUI.QuestMenuPanel;
using BoardKings.Path.Data;
using BoardKings.Quests;
using BoardKings.Utils;
using BoardKings.Utils.Extensions;
using MideRel.Extensions;
using MideRel.Logs;
using RSG;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.MissionPanel
{
    public class BuildingQuestSlice : MonoBehaviour
    {
        private const string NO_DISTRICT_ERROR = "Missing district {0} settings";
        private const string MISSING_BADGE_ERROR = "Missing Badge {0} settings";
        private const string REGULAR_BUTTON_TITLE = "UPGRADE";
        private const string REPAIR_BUTTON_TITLE = "FIX";

        /// <summary>
        /// Vertical offsets used by SetViewState. In PushedUp the content rises by _contentPushUp
        /// and the level badge sits at _lvlBadgePushUp; in Full the content returns to zero and the
        /// badge sits at _lvlBadgePushDown.
        /// </summary>
        [Header("Configure")]
        [SerializeField]
        private float _contentPushUp = 60f;

        [SerializeField]
        private float _lvlBadgePushUp = 133f;

        [SerializeField]
        private float _lvlBadgePushDown = 40f;

        /// <summary>
        /// Searched linearly by GetDistrictSettings, and the first entry with a matching District
        /// wins. The Empty entry also supplies the back colour for every quest that is not Done.
        /// </summary>
        [SerializeField]
        private DistrictSettings[] _districtSettings = null;

        /// <summary>
        /// Searched linearly by GetBadgeSettings, and the first entry with a matching Type wins.
        /// BadgeType.None never needs an entry, because SetBadge hides the badge before any lookup.
        /// </summary>
        [SerializeField]
        private BadgeSettings[] _badgeSettings = null;

        [Header("Connect")]
        [SerializeField]
        private Image _back = null;

        [SerializeField]
        private Image _stand = null;

        [SerializeField]
        private Image _arc = null;

        [SerializeField]
        private Image _building = null;

        [SerializeField]
        private GameObject _badge = null;

        [SerializeField]
        private Image _badgeBack = null;

        [SerializeField]
        private Image _badgeIcon = null;

        [SerializeField]
        private Text _lvlBadgeLabel = null;

        [SerializeField]
        private RectTransform _content = null;

        [SerializeField]
        private RectTransform _levelBadge = null;

        [SerializeField]
        private GameObject _buttonsHolder = null;

        [SerializeField]
        private BaseQuestMenuButton _canAlmostAffordButton = null;

        [SerializeField]
        private BaseQuestMenuButton _buyButton = null;

        [SerializeField]
        private BaseQuestMenuButton _fixButton = null;

        [SerializeField]
        private BaseQuestMenuButton _occupiedButton = null;

        [SerializeField]
        private BaseQuestMenuButton _startRebuildButton = null;

        [SerializeField]
        private BaseQuestMenuButton _rebuildTimerButton = null;

        [SerializeField]
        private BaseQuestMenuButton _expandButton = null;

        private IMissionPanelDelegate _missionPanelDelegate;
        private MissionData _missionData;
        /// <summary>
        /// The button chosen by the last SetButton call; OnActionAccepted forwards the acceptance
        /// to it.
        /// </summary>
        private BaseQuestMenuButton _selectedButton;
        /// <summary>
        /// Set when the delegate side reports acceptance; while true, OnClick does nothing. It is
        /// cleared by ResetButtonAction, by the reject callback and by the next SetSlice.
        /// </summary>
        private bool _actionAccepted;

        public RectTransform CachedTransform { get; private set; }

        private void Awake()
        {
            // Cached once so the scroll item can place the slice without casting each time; it
            // stays null until Awake runs.
            CachedTransform = transform as RectTransform;
        }

        public void SetSlice(MissionData payload, IMissionPanelDelegate missionPanelDelegate)
        {
            // Clears any lock left from the slice's previous use.
            _actionAccepted = false;
            _missionPanelDelegate = missionPanelDelegate;
            // Must be assigned before SetButton, because SetButton writes the accept and reject
            // callbacks into _missionData.
            _missionData = payload;

            SetSliceGraphics(payload.UpgradeData.State, payload.DistrictType);
            SetBuildingSprite(payload.BuildingSpritePromise);
            SetBuildingLevel(payload.BuildingData);
            SetBadgeByQuestType(payload.UpgradeData);
            SetButton(payload);
            // Only Available quests get the pushed-up layout with the buttons holder shown; every
            // other state uses the full layout with the buttons hidden.
            SetViewState(payload.UpgradeData.State == QuestState.Available
                ? ViewType.PushedUp
                : ViewType.Full);
        }

        /// <summary>
        /// Also installed as MissionData.ActionRejected, so a rejected action makes the slice
        /// clickable again.
        /// </summary>
        public void ResetButtonAction()
        {
            _actionAccepted = false;
        }

        private void SetButton(MissionData payload)
        {
            // A reused slice may still have another button active, so all are hidden before
            // exactly one is chosen.
            HideAllButtons();
            BaseQuestMenuButton questButton = null;
            switch (payload.UpgradeData.QuestType)
            {
                case QuestType.Repair:
                    // For Repair and Regular quests, the quest model's gem-filler check decides
                    // the button. When the player is eligible, the almost-afford button replaces
                    // the fix or buy button.
                    bool isEligibleForGemFiller = payload.QuestModel.IsEligibleForGemFiller(
                        payload.UpgradeData,
                        payload.PlayerResources);
                    questButton = isEligibleForGemFiller
                        ? _canAlmostAffordButton
                        : _fixButton;
                    break;
                case QuestType.Release:
                    questButton = _occupiedButton;
                    break;
                case QuestType.QuickRecovery:
                    // A recovery timestamp means the rebuild has already started, so the timer
                    // button shows instead of the start button.
                    questButton = payload.UpgradeData.QuickRecoveryStartedTimeStamp.HasValue
                        ? _rebuildTimerButton
                        : _startRebuildButton;
                    break;
                case QuestType.QuickExpansion:
                    questButton = _expandButton;
                    break;
                case QuestType.Regular:
                    isEligibleForGemFiller = payload.QuestModel.IsEligibleForGemFiller(
                        payload.UpgradeData,
                        payload.PlayerResources);
                    questButton = isEligibleForGemFiller
                        ? _canAlmostAffordButton
                        : _buyButton;
                    break;
            }

            // For a quest type not listed above, no button is shown and no callbacks are written
            // into the data.
            if (questButton != null)
            {
                questButton.gameObject.SetActive(true);
                questButton.Initialize(payload);
                _selectedButton = questButton;
                // The delegate side invokes these after OnUpgradeBuyClick to report whether the
                // action went through.
                _missionData.ActionAccepted = OnActionAccepted;
                _missionData.ActionRejected = ResetButtonAction;
            }
        }

        private void OnActionAccepted()
        {
            _actionAccepted = true;
            _selectedButton.PressAccepted();
        }

        private void HideAllButtons()
        {
            GameObjectUtils.SafeSetActive(_canAlmostAffordButton.gameObject, false);
            GameObjectUtils.SafeSetActive(_buyButton.gameObject, false);
            GameObjectUtils.SafeSetActive(_fixButton.gameObject, false);
            GameObjectUtils.SafeSetActive(_occupiedButton.gameObject, false);
            GameObjectUtils.SafeSetActive(_startRebuildButton.gameObject, false);
            GameObjectUtils.SafeSetActive(_rebuildTimerButton.gameObject, false);
            GameObjectUtils.SafeSetActive(_expandButton.gameObject, false);
        }

        public void OnClick()
        {
            // Stops a second press from reaching the delegate after an acceptance has been
            // reported.
            if (_actionAccepted)
            {
                return;
            }
            
            _missionPanelDelegate.OnUpgradeBuyClick(_missionData);
        }

        /// <summary>
        /// Stand and arc sprites always come from the quest's own district. The back colour does
        /// only for Done quests; any other state takes the Empty entry's colour. For example, an
        /// Available quest in the Police district gets Police stand and arc but the Empty back
        /// colour. If the district has no settings, an error is logged and the previous graphics
        /// stay.
        /// </summary>
        private void SetSliceGraphics(QuestState questState, DistrictType district)
        {
            DistrictSettings districtSettings = GetDistrictSettings(district);
            if (districtSettings == null)
            {
                JellyLogger.Log(NO_DISTRICT_ERROR, LogLevelType.Error, district);
                return;
            }

            _stand.sprite = districtSettings.StandSprite;
            _arc.sprite = districtSettings.ArcSprite;

            if (questState != QuestState.Done)
            {
                districtSettings = GetDistrictSettings(DistrictType.Empty);
            }

            _back.color = districtSettings.BackColor;
        }

        private void SetBuildingSprite(IPromise<Sprite> spritePromise)
        {
            // Keeps the image hidden until the promise resolves, so the previous building's sprite
            // is not shown meanwhile.
            _building.enabled = false;
            spritePromise.Then((Sprite sprite) =>
            {
                _building.enabled = true;
                _building.sprite = sprite;
            });
        }

        private void SetBuildingLevel(BuildingData building)
        {
            _lvlBadgeLabel.text = building.Level.ToString();
        }

        /// <summary>
        /// None hides the badge. A type with no settings logs an error and leaves the badge as it
        /// was.
        /// </summary>
        private void SetBadge(BadgeType type)
        {
            if (type == BadgeType.None)
            {
                GameObjectUtils.SafeSetActive(_badge, false);
                return;
            }

            BadgeSettings badgeSettings = GetBadgeSettings(type);
            if (badgeSettings == null)
            {
                JellyLogger.Log(MISSING_BADGE_ERROR, LogLevelType.Error, type);
                return;
            }

            GameObjectUtils.SafeSetActive(_badge, true);
            _badgeBack.color = badgeSettings.BackColor;
            _badgeIcon.sprite = badgeSettings.Icon;
        }

        private void SetBadgeByQuestType(BaseQuestData baseQuest)
        {
            // Locked and Done states decide the badge before the quest type is looked at.
            if (baseQuest.State == QuestState.Locked)
            {
                SetBadge(BadgeType.Locked);
            }
            else if (baseQuest.State == QuestState.Done)
            {
                SetBadge(BadgeType.None);
            }
            else
            {
                switch (baseQuest.QuestType)
                {
                    case QuestType.Regular:
                        SetBadge(BadgeType.Upgrade);
                        break;
                    case QuestType.QuickRecovery:
                        SetBadge(BadgeType.Recover);
                        break;
                    case QuestType.Repair:
                        SetBadge(BadgeType.Fix);
                        break;
                    case QuestType.Release:
                        SetBadge(BadgeType.Occupy);
                        break;
                    case QuestType.QuickExpansion:
                        SetBadge(BadgeType.QuickExpand);
                        break;
                    default:
                        SetBadge(BadgeType.None);
                        break;
                }
            }
        }

        private void SetViewState(ViewType type)
        {
            switch (type)
            {
                case ViewType.Full:
                    _content.anchoredPosition = Vector2.zero;
                    _levelBadge.anchoredPosition = Vector2.up * _lvlBadgePushDown;
                    GameObjectUtils.SafeSetActive(_buttonsHolder, false);
                    break;
                case ViewType.PushedUp:
                    _content.anchoredPosition = Vector2.up * _contentPushUp;
                    _levelBadge.anchoredPosition = Vector2.up * _lvlBadgePushUp;
                    GameObjectUtils.SafeSetActive(_buttonsHolder, true);
                    break;
            }
        }

        /// <summary>
        /// Returns null when no entry matches; SetSliceGraphics relies on that to log the error.
        /// </summary>
        private DistrictSettings GetDistrictSettings(DistrictType district)
        {
            for (int i = 0; i < _districtSettings.Length; i++)
            {
                if (_districtSettings[i].District == district)
                {
                    return _districtSettings[i];
                }
            }

            return null;
        }

        private BadgeSettings GetBadgeSettings(BadgeType type)
        {
            for (int i = 0; i < _badgeSettings.Length; i++)
            {
                if (_badgeSettings[i].Type == type)
                {
                    return _badgeSettings[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Each value except None is looked up in _badgeSettings to get the badge's colour and
        /// icon.
        /// </summary>
        private enum BadgeType
        {
            None,
            Locked,
            Upgrade,
            Fix,
            Recover,
            Occupy,
            QuickExpand
        }

        private enum ViewType
        {
            Full,
            PushedUp
        }

        /// <summary>
        /// Serializable so entries can be filled in the inspector; one entry per district.
        /// </summary>
        [Serializable]
        private class DistrictSettings
        {
            public DistrictType District;
            public Color BackColor;
            public Sprite StandSprite = null;
            public Sprite ArcSprite = null;
        }

        [Serializable]
        private class BadgeSettings
        {
            public BadgeType Type = BadgeType.None;
            public Color BackColor;
            public Sprite Icon = null;
        }
    }
}
