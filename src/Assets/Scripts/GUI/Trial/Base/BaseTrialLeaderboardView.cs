/*
 * Unity view base for a trial leaderboard screen. It styles the timer, info text, foot note and
 * dividers from a visual configuration bundle, builds action info groups, passes row data to a
 * dynamic list and scrolls that list to the current player. Enable, disable and show requests are
 * raised as events for a mediator, and IsEnabled lets a mediator that subscribes late catch up.
 * SetLeaderboard records the index and count that SetLeaderboardOnCurrentPlayer later uses, and
 * Initialize caches the action list children that SetInfo keeps when it clears the list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BoardKings.GUI.Trial.Tournament;
using BoardKings.Player.Profile;
using BoardKings.PlayerTrial;
using BoardKings.Scriptables;
using BoardKings.Tournament.Data;
using BoardKings.Utils;
using BoardKings.Utils.GUI;
using MideRel.Extensions;
using MideRel.Logs;
using strange.extensions.mediation.impl;
using UnityEngine;
using UnityEngine.UI;
using Utils.GUI;

namespace BoardKings.GUI.Trial
{

    public abstract class BaseTrialLeaderboardView : View, IScreenUIAdjustable
    {
        #region Ui Fields
        /// <summary>
        /// These four sizes are passed together to each action info group through
        /// TrialActionInfoVisualConfiguration in SetInfo.
        /// </summary>
        [SerializeField]
        protected int _infoItemHeight = 83;
        [SerializeField]
        protected int _infoItemDescriptionTextFontSize = 60;
        [SerializeField]
        protected int _infoItemNumberTextFontSize = 75;
        [SerializeField]
        protected int _infoItemDashHeight = 13;
        [SerializeField]
        protected Text _eventEndText;
        [SerializeField]
        protected Text _eventEndDescriptionText;
        /// <summary>
        /// Initialize tints these with the "ends in" text color, not with the timer text color.
        /// </summary>
        [SerializeField]
        protected Image[] _timerImages;
        [SerializeField]
        protected Image[] _divs;
        [SerializeField]
        protected GameObject _leaderboardItemPrefab;
        [SerializeField]
        protected TournamentLeaderboardDynamicList _leaderboardList;
        [SerializeField]
        protected HorizontalLayoutGroup _timerLayoutGroup;
        [SerializeField]
        protected GameObject _loadingIndicator;
        /// <summary>
        /// Row height passed to the leaderboard list provider.
        /// </summary>
        [SerializeField]
        protected float _itemHeight;

        [Header("InfoView")]

        [SerializeField]
        protected TournamentActionInfoItem _actionInfoItemPrefab;
        [SerializeField]
        protected TournamentActionInfoItemGroup _actionInfoItemGroupPrefab;
        [SerializeField]
        protected RectTransform _tournamentActionsList;
        [SerializeField]
        protected Text _InfoText;
        [SerializeField]
        protected Text _footNoteText;
        [SerializeField]
        protected Image _footNoteImage;
        [SerializeField]
        protected GameObject _footNoteImageContainer;
        #endregion

        /// <summary>
        /// A single cached wait object, reused by each AlignTimerText run instead of creating a new
        /// one.
        /// </summary>
        protected readonly WaitForSeconds _oneSecondWait = new WaitForSeconds(1f);

        /// <summary>
        /// Both values are written by SetLeaderboard; the index is -1 when no row belongs to the
        /// current player.
        /// </summary>
        protected int _leaderboardListCount;
        protected int _currentPlayerIndex;

        /// <summary>
        /// GetComponentsInChildren includes the list's own RectTransform, so the list's root and
        /// its initial children survive ClearChildren in SetInfo.
        /// </summary>
        protected RectTransform[] _tournamentActionsListLockedChildren;

        /// <summary>
        /// Set before OnViewEnabled is raised and cleared before OnViewDisabled is raised, so
        /// handlers see the new state.
        /// </summary>
        public bool IsEnabled { get; private set; }
        public event Action OnLeaderboardShowRequest;
        public event Action OnViewEnabled;
        public event Action OnViewDisabled;
        #region Mono Behaviors
        protected BaseTrialLeaderboardView()
        {

        }

        /// <summary>
        /// Sets default texts that SetInfo may later override with description data. The foot note
        /// image container is hidden when the bundle has no sprite. This must run before SetInfo,
        /// which relies on the cached children.
        /// </summary>
        public virtual void Initialize(ScriptableTournamentBundle visualConfiguration)
        {
            _InfoText.text = visualConfiguration.TopDescriptionText2;
            _InfoText.color = visualConfiguration.TopDescriptionTextColor;
            _footNoteText.text = visualConfiguration.BottomDescriptionText;
            _footNoteText.color = visualConfiguration.BottomDescriptionTextColor;

            bool isFootNoteImageActive = visualConfiguration.BottomDescriptionSprite != null;
            _footNoteImageContainer.SafeSetActive(isFootNoteImageActive);
            if (isFootNoteImageActive)
            {
                _footNoteImage.sprite = visualConfiguration.BottomDescriptionSprite;
                _footNoteImage.color = visualConfiguration.BottomDescriptionSpriteColor;
            }

            _eventEndText.color = visualConfiguration.UITimerTextColor;
            _eventEndDescriptionText.color = visualConfiguration.UITimerEndsInTextColor;

            foreach (Image timerImage in _timerImages)
            {
                timerImage.color = visualConfiguration.UITimerEndsInTextColor;
            }

            foreach (Image div in _divs)
            {
                div.color = visualConfiguration.DivColor;
            }

            _tournamentActionsListLockedChildren = _tournamentActionsList.GetComponentsInChildren<RectTransform>();
        }

        protected override void OnEnable()
        {
            IsEnabled = true;
            base.OnEnable();
            OnViewEnabled.SafeInvoke();
        }

        protected override void OnDisable()
        {
            IsEnabled = false;
            OnViewDisabled.SafeInvoke();
            base.OnDisable();
        }
        #endregion

        #region BaseView Methods
        /// <summary>
        /// Turns the layout group on for one second to arrange the timer elements, then turns it
        /// off, leaving the children where it placed them.
        /// </summary>
        protected IEnumerator AlignTimerText()
        {
            _timerLayoutGroup.enabled = true;
            yield return _oneSecondWait;
            _timerLayoutGroup.enabled = false;
        }

        /// <summary>
        /// Builds one visual group for each configuration entry whose action names match at least
        /// one action. Groups follow configuration order, and actions inside a group follow
        /// actionInfoList order. With configs X {a, b} and Y {c} and actions [b, c, a], the result
        /// is X [b, a] and Y [c]. An action whose name appears in several entries is added to each
        /// of those groups.
        /// </summary>
        protected List<TournamentActionInfoVisualData> GetTournamentActiveActionVisualSettingList(List<TournamentActionInfo> actionInfoList, List<TournamentActionInfoConfiguraration> bundleSettingsList)
        {
            List<TournamentActionInfoVisualData> activeActionsInfo = new List<TournamentActionInfoVisualData>();

            if (bundleSettingsList.IsNullOrEmpty())
            {
                return activeActionsInfo;
            }

            foreach (TournamentActionInfoConfiguraration actionSetting in bundleSettingsList)
            {
                var actionNames = actionSetting.ActionNames;
                if (actionNames.IsNullOrEmpty())
                {
                    continue;
                }

                // Created lazily so that entries without any matching action add no empty group.
                TournamentActionInfoVisualData visualData = null;
                foreach (TournamentActionInfo actionInfo in actionInfoList)
                {
                    if (actionNames.Contains(actionInfo.ActionName))
                    {
                        if (visualData == null)
                        {
                            visualData = new TournamentActionInfoVisualData
                            {
                                Icon = actionSetting.Icon,
                                IconColor = actionSetting.IconColor,
                                TextColor = actionSetting.TextColor,
                                BackgroundColor = actionSetting.BackgroundColor,
                                DottedLineColor = actionSetting.DottedLineColor,
                                TournamentActionsInfo = new List<TournamentActionInfo>()
                            };
                        }
                        visualData.TournamentActionsInfo.Add(actionInfo);
                    }
                }

                if (visualData != null)
                {
                    activeActionsInfo.Add(visualData);
                }
            }

            return activeActionsInfo;
        }

        public virtual void SetLeaderboard(List<TournamentLeaderboardItemData> itemsData, IProfilePictureProvider profilePictureProvider, IPlayerTrialService trialService, IPlayerTrialData trialData)
        {
            // FindIndex returns -1 when no row is the current player;
            // SetLeaderboardOnCurrentPlayer clamps that to 0.
            _currentPlayerIndex = itemsData.FindIndex(data => data.IsCurrentPlayer);
            _leaderboardListCount = itemsData.Count;

            var playerListProvider = new TournamentLeaderboardPlayerListProvider(_leaderboardItemPrefab, itemsData, profilePictureProvider, _itemHeight, trialService, trialData.TrialVisualConfiguration);
            _leaderboardList.Setup(playerListProvider);
        }

        public virtual void SetInfo(IPlayerTrialData trialData)
        {
            // Without action info the method returns before touching anything, so description
            // texts are also left as Initialize set them.
            if (trialData.TrialActionInfo.IsNullOrEmpty())
            {
                return;
            }

            TournamentDescriptionData tournamentDescriptionData = trialData.TrialDescriptionData;
            List<TournamentActionInfo> actionInfoList = trialData.TrialActionInfo;
            ScriptableTournamentBundle visualConfiguration = trialData.TrialVisualConfiguration;

            // Only non-null descriptions replace the texts that Initialize set from the bundle.
            if (tournamentDescriptionData != null)
            {
                if (tournamentDescriptionData.TournamentDescription2 != null)
                {
                    _InfoText.text = tournamentDescriptionData.TournamentDescription2;
                }

                if (tournamentDescriptionData.TournamentDescription3 != null)
                {
                    _footNoteText.text = tournamentDescriptionData.TournamentDescription3;
                }
            }

            // Removes groups from an earlier call while keeping the children cached in Initialize.
            _tournamentActionsList.transform.ClearChildren(_tournamentActionsListLockedChildren);
            var actionsInfoConfiguraration = visualConfiguration.ActionsInfoConfiguraration.ToList();
            var activeActionsInfo = GetTournamentActiveActionVisualSettingList(actionInfoList, actionsInfoConfiguraration);

            var visualConfig = new TrialActionInfoVisualConfiguration
            {
                InfoItemHeight = _infoItemHeight,
                InfoItemDescriptionTextFontSize = _infoItemDescriptionTextFontSize,
                InfoItemDashHeight = _infoItemDashHeight,
                InfoItemNumberTextFontSize = _infoItemNumberTextFontSize
            };

            foreach (TournamentActionInfoVisualData visualData in activeActionsInfo)
            {
                TournamentActionInfoItemGroup actionInfoItem = Instantiate(_actionInfoItemGroupPrefab, _tournamentActionsList, false);

                // A failed instantiation is logged and skipped, so the remaining groups are still
                // built.
                if (actionInfoItem == null)
                {
                    JellyLogger.Log("Error creating ActionInfoItemGroup", LogLevelType.Error);
                    continue;
                }

                actionInfoItem.SetData(_actionInfoItemPrefab, visualData, visualConfiguration.CollectibleSprite,
                    visualConfig);
            }
        }

        public void SetEndEventTimer(TimeSpan timeUntilEventEnd)
        {
            _eventEndText.text = timeUntilEventEnd.ToTimerDisplayFormat(true);
        }

        public void SetLeaderboardOnCurrentPlayer()
        {
            // get the value for wanted position (inverse lerp between 0 and number of players in the leaderboard)
            float value = Mathf.InverseLerp(0, _leaderboardListCount, Mathf.Max(0, _currentPlayerIndex));
            _leaderboardList.ScrollTo(value);
        }

        public virtual void ShowLeaderboard()
        {
            // The mediator's handler runs first and sets the loading indicator; starting the
            // coroutine requires this GameObject to be active.
            OnLeaderboardShowRequest.SafeInvoke();
            StartCoroutine(AlignTimerText());
        }

        public virtual void SetLoadingIndicator(bool isEnabled)
        {
            _loadingIndicator.SetActive(isEnabled);
        }

        public virtual void ClearLeaderboard()
        {
            _leaderboardList.Clear();
        }
        #endregion

        #region IScreenUIAdjustable
        public virtual void AdjustUIToScreenSize(ICanvasScreenManager canvasScreenManager)
        {
            _leaderboardList.AdjustUIToScreenSize(canvasScreenManager);
        }
        #endregion
    }
}
