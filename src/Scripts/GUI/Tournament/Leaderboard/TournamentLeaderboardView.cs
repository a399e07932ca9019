/*
 * Renders the tournament leaderboard panel and its info sub-panel. The mediator first calls
 * Initialize to apply colours and sprites, then SetInfo to build grouped action rows, and
 * SetLeaderboard to install a fresh data provider in the scroll list. Two animator bools switch
 * between the leaderboard and the info page. ShowLeaderboard raises OnLeaderboardShowRequest so
 * the mediator can decide whether the loading indicator stays up. Enable and disable raise events
 * that the mediator uses for back handling and data loading, and the button handlers raise
 * OnAnyButtonClicked.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BoardKings.Scriptables;
using BoardKings.Player.Profile;

using BoardKings.Tournament;
using BoardKings.Tournament.Data;
using BoardKings.Utils;
using DG.Tweening;
using MideRel.Extensions;
using MideRel.Logs;
using strange.extensions.mediation.impl;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

using BoardKings.Utils.StrangeIOC;

namespace BoardKings.GUI.Tournament
{
	public class TournamentLeaderboardView : View
	{
		public event Action OnLeaderboardShowRequest;
		public event Action OnAnyButtonClicked;
        public event Action OnViewEnabled;
        public event Action OnViewDisabled;
        public event Action OnInfoShown;

        [SerializeField] private Text _yourBalanceText;
	    [SerializeField] private Text _scoreText;
	    [SerializeField] private Image _ballanceIconImage;
        [SerializeField] private Text _eventEndText;
        [SerializeField] private Text _eventEndDescriptionText;
        [SerializeField] private Image[] _timerImages;
        [SerializeField] private Image[] _divs;
	    [SerializeField] private GameObject _leaderboardItemPrefab;
		[SerializeField] private TournamentLeaderboardDynamicList _leaderboardList;
		[SerializeField] private float _itemHeight;
        [SerializeField] private Animator _animator;
        [SerializeField] private GameObject _help;
        [SerializeField] private HorizontalLayoutGroup _timerLayoutGroup;
        [SerializeField] private GameObject _loadingIndicator;
        [SerializeField] private Text _tournamnetName;
        [SerializeField] private GameObject _topContainer;
        [SerializeField] private Image _notInLeaderBoardHelpImage;
        [SerializeField]
        private Text _notInLeaderboardHelpText ;



        [SerializeField, Header("InfoView")] private TournamentActionInfoItem _actionInfoItemPrefab;
        [SerializeField] private TournamentActionInfoItemGroup _actionInfoItemGroupPrefab;
        [SerializeField] private RectTransform _tournamentActionsList;
        [SerializeField] private Text _descriptionText1;
        [SerializeField] private Text _descriptionText2;
        [SerializeField] private Text _footNoteText;
        [SerializeField] private Image _descriptionCollectibleImage;
        [SerializeField] private Image _footNoteImage;
        [SerializeField] private GameObject _footNoteImageContainer;

        /// <summary>
        /// HelpButtonClick sets this to true and ShowLeaderboard clears it. ShowInfo does not set
        /// it, so info opened through the mediator's first-time path leaves it false.
        /// </summary>
        public bool IsInfoShowing { get; private set; }

        /// <summary>
        /// A single wait object is reused by every AlignTimerText run.
        /// </summary>
        private readonly WaitForSeconds _oneSecondWait = new WaitForSeconds(1);

	    private IProfilePictureProvider _profilePictureProvider;
		
	    /// <summary>
	    /// Stored by SetLeaderboard and read by SetLeaderboardOnCurrentPlayer to compute the scroll
	    /// position.
	    /// </summary>
	    private int _leaderboardListCount;
	    private int _currentPlayerIndex;

        /// <summary>
        /// The parameter hashes are computed once and shared by all instances.
        /// </summary>
        private static readonly int AnimatorLeaderboardOpenedParam = Animator.StringToHash("LeaderboardOpened");
        private static readonly int AnimatorInfoOpenedParam = Animator.StringToHash("InfoOpened");

        #region ------------- INITIALIZATION -------------

        public void Initialize(ScriptableTournamentBundle visualConfiguration)
        {
            _descriptionText2.color = _descriptionText1.color = visualConfiguration.TopDescriptionTextColor;
            _descriptionText1.text = visualConfiguration.TopDescriptionText1;
            _descriptionText2.text = visualConfiguration.TopDescriptionText2;
            _footNoteText.text = visualConfiguration.BottomDescriptionText;
            _descriptionCollectibleImage.sprite = visualConfiguration.CollectibleSprite;
            _footNoteText.color = visualConfiguration.BottomDescriptionTextColor;

            // The footnote image container is hidden when no sprite is configured; its sprite and
            // colour are assigned only when one exists.
            var hasFootNoteImage = visualConfiguration.BottomDescriptionSprite != null;
            _footNoteImageContainer.SafeSetActive(hasFootNoteImage);
            if (hasFootNoteImage)
            {
                _footNoteImage.sprite = visualConfiguration.BottomDescriptionSprite;
                _footNoteImage.color = visualConfiguration.BottomDescriptionSpriteColor;
            }
            _notInLeaderBoardHelpImage.sprite = visualConfiguration.NotInLeaderboardHelpSprite;
            _notInLeaderBoardHelpImage.color = visualConfiguration.NotInLeaderboardHelpColor;
            _notInLeaderboardHelpText.text = visualConfiguration.NotInLeaderboardHelpText;
            _notInLeaderboardHelpText.color = visualConfiguration.NotInLeaderboardHelpColor;


            _yourBalanceText.color = visualConfiguration.BalanceTextColor;
            _scoreText.color = visualConfiguration.BalanceTextColor;
            _ballanceIconImage.sprite = visualConfiguration.CollectibleSprite;
            _eventEndText.color = visualConfiguration.UITimerTextColor;
            _eventEndDescriptionText.color = visualConfiguration.UITimerEndsInTextColor;
            _tournamnetName.color = visualConfiguration.CurrentTournamentNameTextColor;
            foreach (var timerImage in _timerImages)
            {
                timerImage.color = visualConfiguration.UITimerEndsInTextColor;
            }
            foreach (var div in _divs)
            {
                div.color = visualConfiguration.DivColor;
            }
        }
        
        #endregion

        public void SetLeaderboard(List<TournamentLeaderboardItemData> itemsData, IProfilePictureProvider profilePictureProvider, IBasicTournamentCampaignService basicTournamentCampaignService)
        {
            // FindIndex returns -1 when no row is the current player, and the clamp then turns
            // this into 0. An empty list also clamps to 0, because the lower bound is checked
            // first.
            _currentPlayerIndex = itemsData.FindIndex(itemData => itemData.IsCurrentPlayer);
            _currentPlayerIndex = Mathf.Clamp(_currentPlayerIndex, 0, itemsData.Count - 1);

            _leaderboardListCount = itemsData.Count;
			
            // A new provider is built on every call, bound to the service's active tournament and
            // visual configuration.
            var dataProvider = new TournamentLeaderboardPlayerListProvider(_leaderboardItemPrefab, itemsData, profilePictureProvider, _itemHeight, basicTournamentCampaignService.ActiveTournamentService, basicTournamentCampaignService.TournamentVisualConfiguration);
            _leaderboardList.Setup(dataProvider);
            
            // Ineligible players see the help object, and the scroll list component is disabled
            // for them.
            _help.SetActive(!basicTournamentCampaignService.IsPlayerEligibleForTournament);
            _leaderboardList.enabled = basicTournamentCampaignService.IsPlayerEligibleForTournament;

            // Uses invariant-culture upper-casing, so the title is the same on every device
            // locale.
            _tournamnetName.text = basicTournamentCampaignService.ActiveTournamentService.TrialName.ToUpperInvariant();
            // Shown here and hidden again in OnDisable, so the top container appears only once
            // leaderboard data has been set.
            _topContainer.SafeSetActive(true);
        }

        public void SetEndEventTimer(TimeSpan timeUntilEventEnd)
        {
            _eventEndText.text = timeUntilEventEnd.ToTimerDisplayFormat(hoursDisplayed: true);
        }

        public void SetPlayerScore(long playerScore)
        {
            _scoreText.text = playerScore.GetCommaCurrency();
        }

        #region -------------- PUBLIC METHODS -------------
        
        public void HelpButtonClick()
        {
            // Marks info as showing so that Back returns to the leaderboard instead of closing the
            // panel.
            IsInfoShowing = true;
            OnAnyButtonClicked.SafeInvoke();
            ShowInfo();
        }

        public void GotItButtonClick()
        {
            OnAnyButtonClicked.SafeInvoke();
            ShowLeaderboard();
        }

        public void ShowLeaderboard()
        {
            IsInfoShowing = false;
            OnLeaderboardShowRequest.SafeInvoke();
            _animator.SetBool(AnimatorLeaderboardOpenedParam, true);
            _animator.SetBool(AnimatorInfoOpenedParam, false);
            // Every call starts a new coroutine that runs the timer layout for one second.
            StartCoroutine(AlignTimerText());
        }

        public void SetLeaderboardOnCurrentPlayer()
        {
            // The position is the index's fraction of the item count. For example, index 4 of 10
            // items gives 0.4, and the last index can never reach 1.
            var playerScrollPosition = Mathf.InverseLerp(0, _leaderboardListCount, _currentPlayerIndex);
            _leaderboardList.ScrollTo(playerScrollPosition);
        }

        public void ShowInfo()
        {
            _animator.SetBool(AnimatorLeaderboardOpenedParam, false);
            _animator.SetBool(AnimatorInfoOpenedParam, true);
            // The loading indicator is hidden whenever info is shown.
            SetLoadingIndicator(isEnabled: false);

            OnInfoShown.SafeInvoke();
        }

        public void SetInfo(IBasicTournamentCampaignService basicTournamentCampaignService)
        {
            // Without action info, everything is skipped, including the description overrides
            // below.
            if (basicTournamentCampaignService.TournamentActionInfo == null) return;

            var tournamentDesc = basicTournamentCampaignService.TournamentDescriptionData;
            if (tournamentDesc != null)
            {
                // Only non-null descriptions overwrite the texts that Initialize set from the
                // visual configuration.
                if (tournamentDesc.TournamentDescription1 != null)
                {
                    _descriptionText1.text = tournamentDesc.TournamentDescription1;
                }

                if (tournamentDesc.TournamentDescription2 != null)
                {
                    _descriptionText2.text = tournamentDesc.TournamentDescription2;
                }

                if (tournamentDesc.TournamentDescription3 != null)
                {
                    _footNoteText.text = tournamentDesc.TournamentDescription3;
                }
            }
            
            // Old groups are removed first, because this method runs again each time the counter
            // panel opens.
            _tournamentActionsList.transform.ClearChildren();
            var visualData = basicTournamentCampaignService.TournamentVisualConfiguration;
            var visualBundleSettings = visualData.ActionsInfoConfiguraration.ToList();
            var actionVisualSettingList = GetTournamentActiveActionVisualSettingList(basicTournamentCampaignService.TournamentActionInfo, visualBundleSettings);
            foreach (var actionBundleItemSetting in actionVisualSettingList)
            {
                var itemGroup = Instantiate(_actionInfoItemGroupPrefab, _tournamentActionsList) as TournamentActionInfoItemGroup;
                // The cast result is checked, and a failed group is logged and skipped so that the
                // remaining groups still build.
                if (itemGroup == null)
                {
                    JellyLogger.Log("Error creating TournamentActionInfoItemGroup", LogLevelType.Error);
                    continue;
                }

                itemGroup.SetData(_actionInfoItemPrefab, actionBundleItemSetting, visualData.CollectibleSprite);
            }
        }

        /// <summary>
        /// Groups actions by configuration entry, in configuration order. Each entry that has at
        /// least one matching action name gets one group holding all of its matches, in
        /// tournamentActions order. For example, entries A{x,y} and B{z} with actions x, z, y give
        /// A:[x,y] and B:[z]. Actions that match no entry are not shown.
        /// </summary>
        private List<TournamentActionInfoVisualData> GetTournamentActiveActionVisualSettingList(List<TournamentActionInfo> tournamentActions, List<BoardKings.GUI.Trial.Tournament.TournamentActionInfoConfiguraration> bundleSettingsList)
        {
            var result = new List<TournamentActionInfoVisualData>();

            if (bundleSettingsList.IsNullOrEmpty()) return result;
            foreach (var bundAction in bundleSettingsList)
            {
                if (bundAction.ActionNames.IsNullOrEmpty()) continue;
                TournamentActionInfoVisualData actionVisualData = null;
                foreach (var tournamentActionData in tournamentActions)
                {
                    if (!bundAction.ActionNames.Contains(tournamentActionData.ActionName)) continue;
                    if (actionVisualData == null)
                    {
                        actionVisualData = new TournamentActionInfoVisualData();
                        actionVisualData.Icon = bundAction.Icon;
                        actionVisualData.IconColor = bundAction.IconColor;
                        actionVisualData.TextColor = bundAction.TextColor;
                        actionVisualData.BackgroundColor = bundAction.BackgroundColor;
                        actionVisualData.DottedLineColor = bundAction.DottedLineColor;
                        
                        actionVisualData.TournamentActionsInfo = new List<TournamentActionInfo>();
                    }

                    actionVisualData.TournamentActionsInfo.Add(tournamentActionData);
                }

                // Entries with no matching action produce no group.
                if (actionVisualData != null)
                {
                    result.Add(actionVisualData);
                }
            }
            return result;
        }
        
        #endregion

        public void SetLoadingIndicator(bool isEnabled)
        {
            _loadingIndicator.SetActive(isEnabled);
        }

        public void ClearLeaderboard()
        {
            _leaderboardList.Clear();
        }
        
        protected override void OnEnable()
        {
            base.OnEnable();
            OnViewEnabled.SafeInvoke();
        }

        protected override void OnDisable()
        {
            // The top container is hidden so that it stays hidden until the next SetLeaderboard.
            _topContainer.SafeSetActive(false);
            OnViewDisabled.SafeInvoke();
            base.OnDisable();
        }

        /// <summary>
        /// Enables the timer layout group for one second so it positions the text, then disables it
        /// again.
        /// </summary>
        private IEnumerator AlignTimerText()
        {
            _timerLayoutGroup.enabled = true;
            yield return _oneSecondWait;
            _timerLayoutGroup.enabled = false;
        }
    }
}
