/*
 * Runs a friend-search popup where the player types a nine-character code. Each change mirrors the
 * code into nine single-character slots, and once all nine are filled the view enters searching
 * mode and dispatches CodeSearchRequestSignal with the code. Results return through
 * FoundPlayerResult, which drops answers for any code other than the last one requested, or that
 * arrive outside searching mode, and then shows either a try-again panel or a player card.
 * PressedAdd dispatches InvitePlayerRequestSignal with the found player, and PlayerInvited redraws
 * that card as pending. SetViewState keeps exactly one of the four mode panels active.
 */
using BoardKings.FriendConnector.Communication.Data;
using BoardKings.Player;
using BoardKings.Player.Profile;
using BoardKings.Utils.GUI;
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.UI;
using Utils.GUI;

namespace BoardKings.GUI.Popup
{
    public class PopupSearchFriendsView : PopupView, IScreenUIAdjustable
    {
        /// <summary>
        /// Display modes; SetViewState activates only the panel that matches the current mode.
        /// </summary>
        private enum SearchViewModeType { Insert, Searching, TryAgain, PlayerFound }

        /// <summary>
        /// Length of a complete code and the number of slots written in _9charBlock, so that array
        /// needs at least this many entries.
        /// </summary>
        private const int CHAR_AMOUNT = 9;
        private static readonly int SearchHash = Animator.StringToHash("Search");

        public readonly Signal<string> CodeSearchRequestSignal = new Signal<string>();
        public readonly Signal<BasePlayer> InvitePlayerRequestSignal = new Signal<BasePlayer>();

        [SerializeField] private Text[] _9charBlock;
        [SerializeField] private InputField _inputField;

        [SerializeField] private GameObject _insertElement;
        [SerializeField] private GameObject _searchElement;
        [SerializeField] private GameObject _tryAgainElement;
        [SerializeField] private PopupSearchFriendElement _searchPlayerElement;

        [SerializeField] private Animator _searchIconAnimator;
        [SerializeField] private RectTransform _friendsContainerRect;

        private SearchViewModeType _state;
        /// <summary>
        /// Last complete code sent for search, or null while the code is incomplete; it filters
        /// stale results and prevents resending the same code.
        /// </summary>
        private string _expectingCodeResult;
        private IProfilePictureProvider _profilePictureProvider;

        private BasePlayer _player;

        public void Initialize(IProfilePictureProvider profilePictureProvider)
        {
            _profilePictureProvider = profilePictureProvider;

            // The empty code clears every slot and resets the pending code before the insert panel
            // is forced and the field is emptied.
            OnValueChanged(string.Empty);
            SetViewState(SearchViewModeType.Insert);
            _inputField.text = string.Empty;
            _inputField.Select();
        }

        public void FoundPlayerResult(BasePlayer player, string resultedCode, FriendRequestStateType resultType)
        {
            // Ignores a late answer for a code the player has since changed.
            if (resultedCode != _expectingCodeResult)
            {
                return;
            }

            // Also ignores a result once the view has already left searching mode, for example
            // after an earlier answer for the same code.
            if (_state != SearchViewModeType.Searching)
            {
                return;
            }

            // Invalid or something wrong
            if (player == null)
            {
                SetViewState(SearchViewModeType.TryAgain);
            }
            // Found player, show card
            else
            {
                SetViewState(SearchViewModeType.PlayerFound);
                _player = player;
                _searchPlayerElement.Initialize(player, resultType, _profilePictureProvider);
            }
        }

        public void PlayerInvited(BasePlayer player)
        {
            // Only the player currently shown on the card is redrawn as pending.
            if (player != _player)
            {
                return;
            }

            _searchPlayerElement.Initialize(player, FriendRequestStateType.Pending, _profilePictureProvider);
        }

        private void SetViewState(SearchViewModeType state)
        {
            // Each panel is active only in its own mode, and the search icon animates only while
            // searching.
            _insertElement.SetActive(state == SearchViewModeType.Insert);
            _searchElement.SetActive(state == SearchViewModeType.Searching);
            _searchIconAnimator.SetBool(SearchHash, state == SearchViewModeType.Searching);
            _tryAgainElement.SetActive(state == SearchViewModeType.TryAgain);
            _searchPlayerElement.gameObject.SetActive(state == SearchViewModeType.PlayerFound);

            _state = state;
        }

        public void OnValueChanged(string code)
        {
            // Longer input is cut for display and search, e.g. "ABCDEFGHIJ" becomes "ABCDEFGHI";
            // the input field's own text is not changed here.
            if (code.Length > CHAR_AMOUNT)
            {
                code = code.Substring(0, CHAR_AMOUNT);
            }

            var arr = code.ToCharArray();
            for (var i = 0; i < CHAR_AMOUNT; i++)
            {
                // Slots past the end are blanked, so "AB" fills slots 0 and 1 and empties slots 2
                // to 8.
                _9charBlock[i].text = i < arr.Length ? arr[i].ToString() : string.Empty;
            }

            if (code.Length == CHAR_AMOUNT)
            {
                // A repeated call with the same full code, such as OnEndEdit after the last
                // keystroke, does not search again.
                if (_expectingCodeResult != code)
                {
                    SetViewState(SearchViewModeType.Searching);
                    _expectingCodeResult = code;
                    CodeSearchRequestSignal.Dispatch(_expectingCodeResult);
                }
            }
            else
            {
                // Any incomplete code returns to insert mode and forgets the pending search, so a
                // later result for it is discarded.
                SetViewState(SearchViewModeType.Insert);
                _expectingCodeResult = null;
            }
        }

        /// <summary>
        /// Comes from player pressing enter after last enter
        /// </summary>
        /// <param name="code"></param>
        public void OnEndEdit(string code)
        {
            OnValueChanged(code);
        }

        public void PressedAdd()
        {
            InvitePlayerRequestSignal.Dispatch(_player);
        }

        public void AdjustUIToScreenSize(ICanvasScreenManager canvasScreenManager)
        {
            // Scales the container by the inverse of the golden aspect ratio; a ratio of 1.25
            // gives a scale of 0.8.
            _friendsContainerRect.localScale = Vector3.one / canvasScreenManager.GoldenAspectRatio;
        }
    }
}
