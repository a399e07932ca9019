/*
 * Holds the three leaderboard lists (global, regional, friends), each paired with a background
 * object, and shows one pair at a time. Tab handlers switch the visible pair through
 * ToggleLeaderboardState. The mediator loads players into a list by type, toggles each list's
 * loading indicator and controls the Facebook rewards panel. Each load builds a new list provider
 * around the item prefab and the profile picture provider given in Initialize, so Initialize must
 * run before any load.
 */
using BoardKings.GUI.Leaderboard.Communication;
using BoardKings.GUI.Leaderboard.PlayerList;
using BoardKings.Player.Profile;
using MideRel.Extensions;
using MideRel.Logs;
using System.Collections.Generic;
using UnityEngine;

namespace BoardKings.GUI.Leaderboard
{
    public class LeaderboardUIView : strange.extensions.mediation.impl.View
    {
        [SerializeField]
        private LeaderBoardPlayerListItem _itemPrefab;

        [SerializeField]
        private LeaderBoardPlayerList _globalLeaderBoardList;
        [SerializeField]
        private LeaderBoardPlayerList _friendsLeaderBoardList;
        [SerializeField]
        private LeaderBoardPlayerList _regionalLeaderBoardList;

        [SerializeField]
        private GameObject _globalBackground;
        [SerializeField]
        private GameObject _regionalBackground;
        [SerializeField]
        private GameObject _friendsBackground;

        [SerializeField]
        private GameObject _facebookConnectRewardsPanel;

        private IProfilePictureProvider _profilePictureProvider;

        /// <summary>
        /// The visible tab; until a tab is clicked it holds LeaderBoardType's default value, which
        /// Initialize shows.
        /// </summary>
        private LeaderBoardType _currentLeaderBoard;

        public event System.Action FacebookConnectClicked;

        public void Initialize(IProfilePictureProvider profilePictureProvider)
        {
            _profilePictureProvider = profilePictureProvider;
            // Everything is hidden first, so afterwards only the current tab is visible, whatever
            // the objects' initial active states were.
            DisableAllLeaderboards();

            ApplyLeaderboardActivity(_currentLeaderBoard, true);
        }

        public void SetFacebookRewardsComponentVisibility(bool isVisible)
        {
            // Shown by the mediator when the player is not logged in to Facebook.
            _facebookConnectRewardsPanel.SetActive(isVisible);
        }
        public void LoadLeaderboardItems(List<Player.BasePlayer> playerList, LeaderBoardType leaderBoardType)
        {
            LeaderBoardPlayerList leaderboardPlayerList;
            switch (leaderBoardType)
            {
                case LeaderBoardType.Global:
                    leaderboardPlayerList = _globalLeaderBoardList;
                    break;
                case LeaderBoardType.Regional:
                    leaderboardPlayerList = _regionalLeaderBoardList;
                    break;
                case LeaderBoardType.Friends:
                    leaderboardPlayerList = _friendsLeaderBoardList;
                    break;
                default:
                    JellyLogger.Log("Unrecognized leaderboard type !", LogLevelType.Error);
                    return;
            }

            // A fresh provider wraps each loaded player list and is handed to the scroll list's
            // Setup.
            var listProvider = new LeaderBoardPlayerListProvider(_itemPrefab.gameObject, playerList, _profilePictureProvider);
            leaderboardPlayerList.Setup(listProvider);
        }
        public void ApplyLoadingState(LeaderBoardType leaderboardType, bool isEnabled)
        {
            switch (leaderboardType)
            {
                case LeaderBoardType.Global:
                    _globalLeaderBoardList.Loading.SetActive(isEnabled);
                    break;
                case LeaderBoardType.Regional:
                    _regionalLeaderBoardList.Loading.SetActive(isEnabled);
                    break;
                case LeaderBoardType.Friends:
                    _friendsLeaderBoardList.Loading.SetActive(isEnabled);
                    break;
                // Unknown types log an error and change no indicator.
                default:
                    JellyLogger.Log("Unrecognized leaderboard type !", LogLevelType.Error);
                    return;
            }
        }
        /// <summary>
        /// Only turns indicators on; with applyToFriendsList false, the friends indicator keeps its
        /// current state.
        /// </summary>
        public void ApplyLoadingStateToAll(bool applyToFriendsList)
        {
            ApplyLoadingState(LeaderBoardType.Global, true);
            ApplyLoadingState(LeaderBoardType.Regional, true);

            if (applyToFriendsList)
                ApplyLoadingState(LeaderBoardType.Friends, true);
        }
        public void ClearLists()
        {
            // Clears all three lists, whichever tab is visible.
            _globalLeaderBoardList.Clear();
            _regionalLeaderBoardList.Clear();
            _friendsLeaderBoardList.Clear();
        }
        public void ToggleLeaderboardState(LeaderBoardType newLeaderboardType)
        {
            // Disable comes before enable: when the new type equals the current one, the pair ends
            // up visible, whereas the reverse order would hide it.
            ApplyLeaderboardActivity(_currentLeaderBoard, false);
            ApplyLeaderboardActivity(newLeaderboardType, true);
            // Recorded last so the next toggle hides this pair.
            _currentLeaderBoard = newLeaderboardType;
        }
        private void ApplyLeaderboardActivity(LeaderBoardType leaderboardType, bool isEnabled)
        {
            switch (leaderboardType)
            {
                case LeaderBoardType.Global:
                    // Background and list are switched together, so a tab's two objects share one
                    // active state.
                    _globalBackground.SetActive(isEnabled);
                    _globalLeaderBoardList.gameObject.SetActive(isEnabled);
                    break;
                case LeaderBoardType.Regional:
                    _regionalBackground.SetActive(isEnabled);
                    _regionalLeaderBoardList.gameObject.SetActive(isEnabled);
                    break;
                case LeaderBoardType.Friends:
                    _friendsBackground.SetActive(isEnabled);
                    _friendsLeaderBoardList.gameObject.SetActive(isEnabled);
                    break;
                default:
                    JellyLogger.Log("Unrecognized leaderboard type !", LogLevelType.Error);
                    return;
            }
        }
        private void DisableAllLeaderboards()
        {
            ApplyLeaderboardActivity(LeaderBoardType.Global, false);
            ApplyLeaderboardActivity(LeaderBoardType.Friends, false);
            ApplyLeaderboardActivity(LeaderBoardType.Regional, false);
        }

        #region Button events
        /// <summary>
        /// Raises FacebookConnectClicked, which the mediator forwards as ConnectToFacebookSignal.
        /// </summary>
        public void OnFacebookConnectClicked()
        {
            FacebookConnectClicked.SafeInvoke();
        }

        /// <summary>
        /// Tab handlers: each makes its pair the visible one and records it as current.
        /// </summary>
        public void OnRegionalClicked()
        {
            ToggleLeaderboardState(LeaderBoardType.Regional);
        }
        public void OnGlobalClicked()
        {
            ToggleLeaderboardState(LeaderBoardType.Global);
        }
        public void OnFriendsClicked()
        {
            ToggleLeaderboardState(LeaderBoardType.Friends);
        }
       
        #endregion
    }
}
