/*
 * Shows the steal choice and its reveal. Initialize clears the last state, builds one pooled
 * selection panel per theme byte and shows the king's name and picture. The first panel tapped
 * locks every panel and signals its index. ShowResult then runs a coroutine that reveals the other
 * panels one at a time, then the chosen one, then shows the gains, and signals when done; a tap
 * after the gains appear skips the final wait.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BoardKings.Economy;
using BoardKings.Player;
using BoardKings.Player.Profile;
using BoardKings.Utils.StrangeIOC;
using MideRel.Logs;
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using BoardKings.Themes;

namespace BoardKings.GUI.Steal
{
    public class StealPanelView : View, IPointerClickHandler
    {
        private const string STEAL_FROM_FORMAT = "FROM {0}";

        [SerializeField]
        private float _preShowResultTime = 0.2f;
        [SerializeField]
        private float _showSelectionTime = 0.2f;
        [SerializeField]
        private float _postShowResultTime = 0.5f;
        [SerializeField]
        private GameObject _findKingPanel;
        [SerializeField]
        private GameObject _kingResultPanel;
        [SerializeField]
        private Image _kingImage;
        [SerializeField]
        private Text _kingName;
        [SerializeField]
        private Text _stealCurrencyText;
        [SerializeField]
        private Text _stealTargetText;
        [SerializeField]
        private GameObject _playerSelectPanelPrefab;
        [SerializeField]
        private RectTransform _playerSelectionContainer;

        /// <summary>
        /// The live panels in creation order; Reset returns them to the pool on each Initialize.
        /// </summary>
        private readonly List<StealPlayerSelectPanel> _playerSelections;
        private FastPool _selectionPanelPool;
        private Coroutine _showResultCoroutine;
        /// <summary>
        /// Set only once the gains are shown; together with a running coroutine it lets a tap end
        /// the result early.
        /// </summary>
        private bool _ableToDismiss;
        private IProfilePictureProvider _profilePictureProvider;
        private IJellyLogger _logger;
        private IThemeAssetsLoader _themeAssetsLoader;

        public Signal<int> PlayerStealSelected { get; private set; }

        public Signal StealResultDisplayed { get; private set; }

        public StealPanelView()
        {
            PlayerStealSelected = new Signal<int>();
            StealResultDisplayed = new Signal();
            _playerSelections = new List<StealPlayerSelectPanel>();
        }

        public void Initialize(byte[] selectionThemes, BasePlayer kingPlayer, IProfilePictureProvider profilePictureProvider, IJellyLogger logger, IThemeAssetsLoader themeAssetsLoader)
        {
            _themeAssetsLoader = themeAssetsLoader;
            // Reset runs before the null check, so a null theme array leaves a cleared panel with
            // no selections and no king.
            Reset();

            _logger = logger;
            if (selectionThemes == null)
            {
                _logger.Log("Unable to initialize steal panel with empty themes", LogLevelType.Warn);
                return;
            }

            _profilePictureProvider = profilePictureProvider;
            CreatePlayerSelectionPanels(selectionThemes);

            ApplyKingPlayer(kingPlayer);
        }

        public void ShowHidePanel(bool show)
        {
            gameObject.SetActive(show);
        }

        public void ShowResult(MinglePlayer[] victims, byte selectedIndex, byte kingIndex, BKResource gainedResources)
        {
            // Victims are indexed by panel selection index, so the array must have at least as
            // many entries as panels. For example, three panels and two victims log a warning and
            // dispatch completion at once, so the waiting promise still resolves.
            if (victims.Length < _playerSelections.Count)
            {
                _logger.Log("Unable to show steal result since the sent victims does not align with selections", LogLevelType.Warn);
                StealResultDisplayed.Dispatch();
                return;
            }
            _showResultCoroutine = StartCoroutine(ShowResultInternal(victims, selectedIndex, kingIndex, gainedResources));
        }

        private void OnPlayerSelected(byte selectedIndex)
        {
            // Each panel's listener was AddOnce, so only the tapped panel's listener is gone by
            // itself; removing the rest stops a second tap on another panel from dispatching
            // again.
            foreach (var playerSelection in _playerSelections)
            {
                playerSelection.PlayerSelected.RemoveListener(OnPlayerSelected);
                playerSelection.DisableInteraction();
                playerSelection.ShowSelected(playerSelection.SelectionIndex == selectedIndex);
            }

            PlayerStealSelected.Dispatch(selectedIndex);
        }

        private void ApplyKingPlayer(BasePlayer kingPlayer)
        {
            if (kingPlayer == null)
            {
                return;
            }
            System.Action<Sprite> updateSpriteAction = (sprite) => { _kingImage.sprite = sprite; };
            // The sprite is set through the loader's callback, which can run later, so the king
            // image may appear after the name.
            IProfilePictureLoader profilePictureLoader = _profilePictureProvider.GetProfilePictureLoader(kingPlayer);
            profilePictureLoader.UpdateSprite = updateSpriteAction;
            _kingName.text = kingPlayer.Name;
        }

        private void CreatePlayerSelectionPanels(byte[] selectionThemes)
        {
            for (byte i = 0; i < selectionThemes.Length; i++)
            {
                // Panels come from a pool built on first use, so panels returned by Reset can be
                // reused.
                StealPlayerSelectPanel playerSelectPanel = GetSelectionPanelPool().FastInstantiate<StealPlayerSelectPanel>();
                _playerSelections.Add(playerSelectPanel);

                // worldPositionStays false keeps the prefab's local layout inside the container.
                playerSelectPanel.gameObject.transform.SetParent(_playerSelectionContainer, false);
                byte selectionTheme = selectionThemes[i];

                playerSelectPanel.PlayerSelected.AddOnce(OnPlayerSelected);
                playerSelectPanel.Initialize(i, selectionTheme, _themeAssetsLoader);
            }
        }

        #region Show Result

        private IEnumerator ShowResultInternal(MinglePlayer[] victims, byte selectedIndex, byte kingIndex, BKResource gainedResources)
        {
            yield return new WaitForSeconds(_preShowResultTime);

            // The steps run in order, each waiting for the one before: other panels, the chosen
            // panel, then the gains text.
            yield return StartCoroutine(RevealNonSelectedPlayers(victims, selectedIndex, kingIndex));

            yield return StartCoroutine(RevealSelectedPlayer(victims, selectedIndex, kingIndex));

            DisplayGainedResults(victims, selectedIndex, gainedResources);

            yield return new WaitForSeconds(_postShowResultTime);

            // Cleared before the signal, so a tap after the natural end finds no coroutine and is
            // ignored.
            _showResultCoroutine = null;
            StealResultDisplayed.Dispatch();
        }

        private IEnumerator RevealNonSelectedPlayers(MinglePlayer[] victims, byte selectedIndex, byte kingIndex)
        {
            foreach (var playerSelection in _playerSelections)
            {
                var playerIndex = playerSelection.SelectionIndex;
                if (playerIndex == selectedIndex)
                {
                    continue;
                }

                var victimPlayer = victims[playerIndex];
                var isKing = playerIndex == kingIndex;

                // Waits for each panel's own reveal before starting the next, so reveals play one
                // after another.
                yield return StartCoroutine(playerSelection.ShowResult(victimPlayer, isKing, _profilePictureProvider));
            }
        }

        private IEnumerator RevealSelectedPlayer(MinglePlayer[] victims, byte selectedIndex, byte kingIndex)
        {
            var selectedPlayerPanel = _playerSelections.FirstOrDefault(panel => panel.SelectionIndex == selectedIndex);

            if (selectedPlayerPanel != null)
            {
                // The chosen panel jiggles for _showSelectionTime before its reveal; if no panel
                // has the selected index, only the wait happens.
                selectedPlayerPanel.JiggleLock();
            }

            yield return new WaitForSeconds(_showSelectionTime);

            if (selectedPlayerPanel != null)
            {
                selectedPlayerPanel.StopJiggleLock();

                var selectedPlayer = victims[selectedIndex];
                var isKing = selectedIndex == kingIndex;

                yield return StartCoroutine(selectedPlayerPanel.ShowResult(selectedPlayer, isKing, _profilePictureProvider));
            }
        }

        private void DisplayGainedResults(MinglePlayer[] victims, byte selectedIndex, BKResource gainedResources)
        {
            string commaCurrency = BoardKings.Utils.StringFormattingUtils.GetCommaCurrency(gainedResources.Keys);
            _stealCurrencyText.text = commaCurrency;

            // Fills the format with the selected victim's name.
            _stealTargetText.text = string.Format(STEAL_FROM_FORMAT, victims[selectedIndex].Name);

            ShowPanelState(true);
            _ableToDismiss = true;
        }
        #endregion

        private void Reset()
        {
            ShowPanelState(false);

            _kingImage.sprite = null;
            _kingName.text = string.Empty;

            foreach (var selection in _playerSelections)
            {
                // Detached from the container before being handed back to the pool via
                // FastDestroy.
                selection.transform.SetParent(null, false);
                GetSelectionPanelPool().FastDestroy(selection.gameObject);
            }
            _playerSelections.Clear();

            _stealCurrencyText.text = string.Empty;
            _stealTargetText.text = string.Empty;

            _showResultCoroutine = null;
            _ableToDismiss = false;
            // Dropped here and set again only after the null-theme check in Initialize.
            _profilePictureProvider = null;
        }

        private void ShowPanelState(bool isResult)
        {
            // Only one of the two panels is active at a time: the search panel before the result,
            // the king result panel after.
            _findKingPanel.SetActive(!isResult);
            _kingResultPanel.SetActive(isResult);
        }

        private FastPool GetSelectionPanelPool()
        {
            if (_selectionPanelPool != null)
            {
                return _selectionPanelPool;
            }

            _selectionPanelPool = new FastPool(_playerSelectPanelPrefab);
            return _selectionPanelPool;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // A tap counts only while the post-result wait is running, after the gains are shown
            // and before the coroutine clears itself.
            if (!_ableToDismiss || _showResultCoroutine == null)
            {
                return;
            }

            // Stops the remaining wait and sends the completion signal that the coroutine would
            // otherwise send.
            StopCoroutine(_showResultCoroutine);
            StealResultDisplayed.Dispatch();
        }
    }
}
