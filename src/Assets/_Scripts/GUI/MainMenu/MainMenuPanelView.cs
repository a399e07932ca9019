/*
 * Main menu panel view that turns button presses into signals and formats player stats into its
 * labels. Each click handler dispatches one public signal with no arguments, except invite, which
 * passes the menu as its source. Setting PlayerName or IsFacebookUser rebuilds the greeting, and
 * the Display methods write the score, cops, board size and inventory text through fixed format
 * strings. AnimateVisibility plays the Show or Hide animator state.
 */
using BoardKings.Analytics;
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.MainMenu
{
    public class MainMenuPanelView : View
    {
        private const string SCORE_TEXT_FORMAT = "{0} BUNNIES";
        private const string COPS_TEXT_FORMAT = "{0}/{1} COPS";
        private const string BOARD_SIZE_FORMAT = "{0} TILES BOARD";
        private const string HELLO_PLAYER_FORMAT = "HELLO, {0}";
        private const string COMING_SOON_TEXT = "COMING SOON";
        private const string INVENTORY_TEXT = "INVENTORY";
        private const int MAX_MENU_NAME_LENGHT = 10;

        private static readonly int ShowAnimationState = Animator.StringToHash("Show");
        private static readonly int HideAnimationState = Animator.StringToHash("Hide");

        [SerializeField] private GameObject _mainMenuUI = null;
        [SerializeField] private Animator _animator = null;
        [SerializeField] private Text _cops;
        [SerializeField] private Text _score;
        [SerializeField] private Text _boardSize;
        [SerializeField] private Image _profileImage;
        [SerializeField] private Text _playerNameText;
        [SerializeField] private Text _inventoryText;
        [SerializeField] private Button _questsButton;
        [SerializeField] private GameObject _videoButton;

        public readonly Signal CloseClicked = new Signal();
        public readonly Signal QuestsClicked = new Signal();
        public readonly Signal CollectionClicked = new Signal();
        public readonly Signal NewsClicked = new Signal();
        public readonly Signal StoreClicked = new Signal();
        public readonly Signal LeaderboardClicked = new Signal();
        public readonly Signal ExtraCardClicked = new Signal();
        public readonly Signal<FacebookInviteSourceType> InviteClicked = new Signal<FacebookInviteSourceType>();
        public readonly Signal SettingsClicked = new Signal();

        private string _playerName;
        private bool _isFacebookUser;

        protected override void Awake()
        {
            base.Awake();

            // The menu root is switched on when the view wakes, after the base view setup has run.
            _mainMenuUI.SetActive(true);
        }

        public Sprite ProfileImage
        {
            get { return _profileImage.sprite; }
            set { _profileImage.sprite = value; }
        }

        public string PlayerName
        {
            get { return _playerName; }
            set
            {
                _playerName = value;
                UpdateHelloMessage();
            }
        }

        public bool IsFacebookUser
        {
            get { return _isFacebookUser; }
            // This setter rebuilds the greeting from the stored name, so PlayerName must be set
            // first; otherwise ToUpper runs on a null name.
            set
            {
                _isFacebookUser = value;
                UpdateHelloMessage();
            }
        }

        /// <summary>
        /// Upper-cases the name, then cuts names longer than ten characters to ten and adds "...",
        /// or appends "!" to shorter ones. Example: "boardplayer1" becomes "HELLO, BOARDPLAYE..."
        /// and "sam" becomes "HELLO, SAM!".
        /// </summary>
        private void UpdateHelloMessage()
        {
            string playerNameText = _playerName.ToUpper();
            // A name of exactly ten characters is not cut and gets the exclamation mark.
            if (playerNameText.Length > MAX_MENU_NAME_LENGHT)
            {
                playerNameText = playerNameText.Substring(0, MAX_MENU_NAME_LENGHT) + "...";
            }
            else
            {
                playerNameText += "!";
            }
            _playerNameText.text = string.Format(HELLO_PLAYER_FORMAT, playerNameText);
        }

        /// <summary>
        /// Plays the state by its hashed name on the default layer, without setting a start time.
        /// </summary>
        public void AnimateVisibility(bool visible)
        {
            if (visible)
            {
                _animator.Play(ShowAnimationState);
            }
            else
            {
                _animator.Play(HideAnimationState);
            }
        }

        public void OnCloseClick()
        {
            CloseClicked.Dispatch();
        }

        public void OnQuestsClick()
        {
            QuestsClicked.Dispatch();
        }

        public void OnCollectionsClick()
        {
            CollectionClicked.Dispatch();
        }

        public void OnNewsClick()
        {
            NewsClicked.Dispatch();
        }

        public void OnStoreClick()
        {
            StoreClicked.Dispatch();
        }

        public void OnLeaderboardsClick()
        {
            LeaderboardClicked.Dispatch();
        }

        public void OnExtaCardClicked()
        {
            ExtraCardClicked.Dispatch();
        }

        public void OnInviteClick()
        {
            // The invite signal carries the menu as its source, so listeners can tell this entry
            // point from others.
            InviteClicked.Dispatch(FacebookInviteSourceType.Menu);
        }

        public void OnSettingsClick()
        {
            SettingsClicked.Dispatch();
        }

        /// <summary>
        /// Only the quests button's interactable flag changes; the other buttons are left as they
        /// are.
        /// </summary>
        public void ApplyQuestsInteractivity(bool isInteractive)
        {
            _questsButton.interactable = isInteractive;
        }

        public void DisplayTileCount(int tileCount)
        {
            _boardSize.text = string.Format(BOARD_SIZE_FORMAT, tileCount);
        }

        public void DisplayScore(int score)
        {
            _score.text = string.Format(SCORE_TEXT_FORMAT, score);
        }

        public void DisplayCopsCount(int activeCops, int maxCops)
        {
           // Example: 2 and 5 give "2/5 COPS".
           _cops.text = string.Format(COPS_TEXT_FORMAT, activeCops, maxCops);
        }

        /// <summary>
        /// Only deactivates the video button; nothing in this view turns it back on.
        /// </summary>
        public void HideVideoButton()
        {
            _videoButton.SetActive(false);
        }

        public void DisplayInventoryText(bool isOpen)
        {
            // A closed inventory shows "COMING SOON" in place of the inventory label.
            _inventoryText.text = isOpen ? INVENTORY_TEXT : COMING_SOON_TEXT;
        }
    }
}
