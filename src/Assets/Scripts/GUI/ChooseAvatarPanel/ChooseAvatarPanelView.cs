/*
 * Shows the avatar picker by flashing random avatar images for a set time, then letting the player
 * confirm. DisplaySelection stores the list and callback and makes the panel visible, which loads
 * the proxy prefab if none exists. It then starts the randomizer coroutine, and the proxy's
 * buttons call back into OnRefreshClicked and OnSelectClicked. The coroutine disables both buttons
 * while it runs and enables them again at its end. Select stops any roll, hides the panel,
 * destroys the proxy and passes the last shown id to the callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MideRel.Extensions;
using MideRel.Logs;
using strange.extensions.mediation.impl;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.ChooseAvatarPanel
{
    public class ChooseAvatarPanelView : View
    {
        private const string UNCONFIGURED_AVATAR_IMAGE_FORMAT = "Avatar {0} is not configured";
        
        /// <summary>
        /// Seconds between two image switches during a roll.
        /// </summary>
        [SerializeField] 
        private float _switchSelectionTimeSecs = 0.1f;

        /// <summary>
        /// Total roll length in seconds; with the defaults of 1 and 0.1 there are about ten
        /// switches, and float rounding decides whether the last one happens.
        /// </summary>
        [SerializeField] 
        private float _randomizationTimeSecs = 1f;

        [SerializeField] 
        private string _proxyLoadPath;

        /// <summary>
        /// Maps avatar id to its data for image lookup; each DisplaySelection adds entries and none
        /// are removed, so ids from earlier calls stay in the map.
        /// </summary>
        private readonly Dictionary<int, AvatarSelectionData> _availableSelectionMap = new Dictionary<int, AvatarSelectionData>();
        
        private ChooseAvatarProxy _proxy;
        private List<AvatarSelectionData> _currentlyAvailableSelections;
        /// <summary>
        /// Id last shown by the randomizer; it is what Select reports, and it is reset to 0 after
        /// the callback.
        /// </summary>
        private int _currentlySelectedAvatar;
        private Coroutine _randomizerRoutine;
        private Action<int> _onSelectionCompletedCallback;
        private IJellyLogger _logger;

        public Button SelectButton
        {
            get
            {
                return _proxy.SelectButton;
            }
        }

        public void DisplaySelection(List<AvatarSelectionData> availableAvatars, Action<int> onComplete)
        {
            _currentlyAvailableSelections = availableAvatars;
            foreach (AvatarSelectionData avatar in availableAvatars)
            {
                _availableSelectionMap[avatar.AvatarId] = avatar;
            }
            _onSelectionCompletedCallback = onComplete;
            ChangeVisibility(true);
            // No roll is running at this point after a previous Select, so this call starts a new
            // roll.
            OnRefreshClicked();
        }

        public void Initialize(IJellyLogger logger)
        {
            _logger = logger;
        }

        public void OnRefreshClicked()
        {
            // Acts as a toggle: it starts a roll when none is running and stops the running one
            // otherwise.
            if (_randomizerRoutine == null)
            {
                _randomizerRoutine = StartCoroutine(StartRandomizer());
            }
            else
            {
                StopRandomizer();
            }
        }

        public void OnSelectClicked()
        {
            // Drops the list reference before the callback fires; the next DisplaySelection sets
            // it again.
            _currentlyAvailableSelections = null;
            StopRandomizer();
            ChangeVisibility(false);
            _onSelectionCompletedCallback.SafeInvoke(_currentlySelectedAvatar);
            // Cleared only after the callback, so the callback still receives the chosen id.
            _currentlySelectedAvatar = 0;
        }

        public void ChangeVisibility(bool show)
        {
            // The proxy is created on show and destroyed on hide, so each display works with a
            // fresh instance and wires its buttons again.
            if (show && _proxy == null)
            {
                InitializeProxy();
            } 
            else if (!show && _proxy != null)
            {
                Destroy(_proxy.gameObject);
                _proxy = null;
            }

            gameObject.SetActive(show);
        }

        private void InitializeProxy()
        {
            var prefab = Resources.Load<ChooseAvatarProxy>(_proxyLoadPath);
            // Parented under this view without keeping world position; the scale is then forced to
            // one.
            _proxy = Instantiate(prefab, transform, false) as ChooseAvatarProxy;
            _proxy.transform.localScale = Vector3.one;
            _proxy.InitializeButtons(OnRefreshClicked, OnSelectClicked);
        }

        private IEnumerator StartRandomizer()
        {
            // Both buttons stay off during the roll so the player cannot confirm or restart
            // mid-roll.
            ChangeIntractability(false);

            float timer = _randomizationTimeSecs;
            while (timer > 0)
            {
                // The wait comes before the first switch, so the first image appears one interval
                // after the roll starts.
                yield return new WaitForSeconds(_switchSelectionTimeSecs);
                timer -= _switchSelectionTimeSecs;
                RandomizeSelection();
            }

            ChangeIntractability(true);
            // Clearing the handle lets the next OnRefreshClicked start a new roll instead of
            // trying to stop this one.
            _randomizerRoutine = null;
        }

        private void ChangeIntractability(bool interactive)
        {
            _proxy.RefreshButton.interactable = interactive;
            SelectButton.interactable = interactive;
        }

        private void StopRandomizer()
        {
            if (_randomizerRoutine == null)
            {
                return;
            }

            // Stopping here skips the rest of StartRandomizer, including the call that makes the
            // buttons interactive again.
            StopCoroutine(_randomizerRoutine);
            _randomizerRoutine = null;
        }

        private void RandomizeSelection()
        {
            _currentlySelectedAvatar = GetRandomAvatar();
            DisplaySelectedAvatar();
        }

        private void DisplaySelectedAvatar()
        {
            // The map holds every id ever passed to DisplaySelection, so any id taken from the
            // current list is found.
            Sprite selectedAvatarImage = _availableSelectionMap[_currentlySelectedAvatar].Image;
            if (selectedAvatarImage == null)
            {
                _logger.Log(string.Format(UNCONFIGURED_AVATAR_IMAGE_FORMAT, _currentlySelectedAvatar), LogLevelType.Warn);
            }

            _proxy.SelectionDisplay.sprite = selectedAvatarImage;
        }

        private int GetRandomAvatar()
        {
            // The integer overload excludes the upper bound, so with 4 avatars the index is 0 to
            // 3.
            int randomIndex = UnityEngine.Random.Range(0, _currentlyAvailableSelections.Count);
            return _currentlyAvailableSelections[randomIndex].AvatarId;
        }
    }
}
