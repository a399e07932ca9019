/*
 * Drives one pickable card in a steal selection. The card starts face-down with a themed lock
 * image, reports its index when tapped, and later flips to reveal a player's name, resources,
 * picture and an optional king mark. Initialize must run first, because it stores the theme loader
 * and resets every visual before the index is assigned. ShowPanelState switches between the hidden
 * and shown halves, and ShowSelected layers the selected tint on top; IsSelected is the shared
 * state that stops a flipped, selected card from losing that tint. JiggleLock and StopJiggleLock
 * share the _isJiggling flag and the coroutine handle to start and stop a rocking lock animation.
 */
using System;
using System.Collections;
using BoardKings.Player;
using BoardKings.Player.Profile;
using BoardKings.Themes;
using BoardKings.Utils.GUI;
using MideRel.Extensions;
using MideRel.JellyTween;
using MideRel.JellyTween.Base;
using MideRel.JellyTween.Base.Easing;
using RSG;
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.Steal
{
    public class StealPlayerSelectPanel : MonoBehaviour
    {
        [SerializeField] private Color _selectedColor;
        [SerializeField] private Color _shownColor;
        [SerializeField] private Color _hiddenColor;

        [SerializeField] private Color _selectedTextColor;
        [SerializeField] private Color _shownTextColor;

        /// <summary>
        /// Duration in seconds of the reveal scale tween. ShowResult also waits for this long, so
        /// its coroutine ends when the tween does.
        /// </summary>
        [SerializeField] private float _showResultTime = 0.5f;

        [SerializeField] private GameObject _hiddenArrow;
        [SerializeField] private GameObject _selectedArrow;

        // background image for shown state
        [SerializeField] private Image _shownBackgroundImage;

        // background image for hidden state
        [SerializeField] private Image _hiddenBackgroundImage;

        [SerializeField] private Image _lockImage;

        /// <summary>
        /// Seconds between lock swings. With the defaults the lock flips between +20 and -20
        /// degrees every 0.1 seconds, a 40 degree swing each step.
        /// </summary>
        [SerializeField] private float _jiggleFrequency = 0.1f;
        [SerializeField] private float _jiggleAngle = 20f;

        [SerializeField] private Button _selectionButton;

        [SerializeField] private GameObject _hiddenButtonState;
        [SerializeField] private GameObject _shownButtonState;
        [SerializeField] private GameObject _hiddenContent;
        [SerializeField] private GameObject _shownContent;
        [SerializeField] private Image _kingIcon;

        [SerializeField] private Text _shownResourceText;
        [SerializeField] private Text _shownNameText;
        [SerializeField] private Image _shownPlayerImage;
        [SerializeField] private Image _shownCurrencyIcon;

        [SerializeField] private EaseType _showResultEase;

        /// <summary>
        /// JiggleLockInternal reads this flag as its loop condition, while _jiggleCoroutine stays
        /// non-null as long as that loop runs and blocks a second start.
        /// </summary>
        private bool _isJiggling;
        private Coroutine _jiggleCoroutine;

        private IThemeAssetsLoader _themeAssetsLoader;

        public byte SelectionIndex { get; private set; }

        public bool IsSelected { get; private set; }

        public Signal<byte> PlayerSelected { get; private set; }

        public StealPlayerSelectPanel()
        {
            // The signal is created with the component, so it exists before Initialize runs.
            PlayerSelected = new Signal<byte>();
        }

        public void Initialize(byte selectionIndex, byte themeId, IThemeAssetsLoader themeAssetsLoader)
        {
            _themeAssetsLoader = themeAssetsLoader;
            // The reset must come before the index assignment, because ResetToHidden zeroes
            // SelectionIndex.
            ResetToHidden();
            SelectionIndex = selectionIndex;
            // The lock sprite arrives asynchronously through a promise, so the lock keeps its
            // earlier sprite until the load resolves.
            ApplyThemeLock(themeId);
        }

        public void OnSelectionButtonClicked()
        {
            PlayerSelected.Dispatch(SelectionIndex);
        }

        public void DisableInteraction()
        {
            _selectionButton.interactable = false;
        }

        public IEnumerator ShowResult(MinglePlayer targetPlayer, bool isKing, IProfilePictureProvider profilePictureProvider)
        {
            // Switches to the shown half before filling in data. IsSelected is left as it is, so a
            // selected card keeps _selectedColor instead of getting _shownColor.
            ShowPanelState(false);
            ApplyPlayer(targetPlayer, profilePictureProvider);

            if (isKing)
            {
                // The king icon uses the same tint rule as the texts in ShowSelected, so calling
                // ShowSelected first gives them matching colors.
                _kingIcon.color = IsSelected ? _selectedTextColor : _shownTextColor;
                _kingIcon.enabled = true;
            }

            // Shrinks the hidden cover to zero scale over _showResultTime with the configured
            // ease, which uncovers the shown content. ResetToHidden restores the scale to one.
            var tween = _hiddenContent.Play<ScaleTween>(Vector3.zero, _showResultTime, _showResultEase, 0);
            tween.PlayOnStart = true;

            // Destroys the tween component once it finishes, so it does not stay attached to the
            // hidden content.
            tween.OnTweenComplete = () =>
            {
                Destroy(tween);
            };

            // A caller can yield on this coroutine to wait until the reveal has finished.
            yield return new WaitForSeconds(_showResultTime);
        }

        /// <summary>
        /// Only a true value changes the background. False updates the arrows, the text colors and
        /// IsSelected but leaves the background as it was.
        /// </summary>
        public void ShowSelected(bool isSelected)
        {
            _hiddenArrow.SetActive(!isSelected);
            _selectedArrow.SetActive(isSelected);

            Color targetColor = isSelected ? _selectedTextColor : _shownTextColor;
            ApplyShownTextColor(ref targetColor);

            IsSelected = isSelected;

            if (IsSelected)
            {
                ChangeBackgroundColor(_selectedColor);
            }
        }

        public void JiggleLock()
        {
            // At most one jiggle loop runs per panel.
            if (_jiggleCoroutine != null)
            {
                return;
            }

            _isJiggling = true;

            _jiggleCoroutine = StartCoroutine(JiggleLockInternal());
        }

        public void StopJiggleLock()
        {
            // Only clears the flag. The loop notices after its current wait, so the lock can stay
            // tilted for up to _jiggleFrequency seconds before it snaps back.
            _isJiggling = false;
        }

        private void ApplyShownTextColor(ref Color targetColor)
        {
            _shownResourceText.color = targetColor;
            _shownNameText.color = targetColor;
            _shownCurrencyIcon.color = targetColor;
        }

        private void ApplyThemeLock(byte themeId)
        {
            _themeAssetsLoader.LoadStealLockSprite(themeId).Then(sprite =>
            {
                _lockImage.sprite = sprite;
            });
        }

        private void ApplyPlayer(MinglePlayer targetPlayer, IProfilePictureProvider profilePictureProvider)
        {
            // With no player the texts keep what they held, which is empty after ResetToHidden.
            if (targetPlayer == null)
            {
                return;
            }

            // Shows the player's Resources.Keys value as a comma-formatted string.
            string formattedCurrency = BoardKings.Utils.StringFormattingUtils.GetCommaCurrency(targetPlayer.Resources.Keys);
            _shownResourceText.text = formattedCurrency;
            _shownNameText.text = targetPlayer.Name;

            var profilePictureLoader = profilePictureProvider.GetProfilePictureLoader(targetPlayer);
            Action<Sprite> setPicture = sprite =>
            {
                _shownPlayerImage.sprite = sprite;
            };
            // The loader gets a callback instead of a sprite, so the portrait changes whenever the
            // loader calls UpdateSprite.
            profilePictureLoader.UpdateSprite = setPicture;
        }

        private void ResetToHidden()
        {
            ChangeBackgroundColor(_hiddenColor);
            _kingIcon.enabled = false;
            _selectedArrow.SetActive(false);
            _hiddenContent.transform.localScale = Vector3.one;
            _shownNameText.text = string.Empty;
            _shownResourceText.text = string.Empty;
            // IsSelected is cleared before ShowPanelState, so the hidden color is applied there as
            // well.
            IsSelected = false;
            SelectionIndex = 0;
            _isJiggling = false;
            // Dropping the handle lets JiggleLock start a fresh loop. A loop that is still running
            // exits on its next check, because _isJiggling is now false.
            _jiggleCoroutine = null;

            ShowPanelState(true);
        }

        private void ChangeBackgroundColor(Color targetColor)
        {
            _shownBackgroundImage.color = targetColor;
            _hiddenBackgroundImage.color = targetColor;
        }

        /// <summary>
        /// True means face-down and clickable. False shows the revealed state with the button
        /// disabled.
        /// </summary>
        private void ShowPanelState(bool isHidden)
        {
            _hiddenArrow.SetActive(isHidden);
            _selectionButton.interactable = isHidden;
            _hiddenButtonState.SetActive(isHidden);
            _shownButtonState.SetActive(!isHidden);

            // A selected tint set by ShowSelected takes priority over the hidden and shown colors.
            if (!IsSelected)
            {
                ChangeBackgroundColor(isHidden ? _hiddenColor : _shownColor);
            }
        }

        private IEnumerator JiggleLockInternal()
        {
            int alternatingDirection = 1;

            while (_isJiggling)
            {
                // Rotation is reset to identity before each rotate, so angles never add up and the
                // lock alternates between +_jiggleAngle and -_jiggleAngle around the z axis.
                _lockImage.rectTransform.rotation = Quaternion.identity;
                _lockImage.rectTransform.Rotate(Vector3.forward, alternatingDirection * _jiggleAngle);
                alternatingDirection = -alternatingDirection;
                yield return new WaitForSeconds(_jiggleFrequency);
            }

            // On exit the lock is straightened and the handle is cleared, so JiggleLock can start
            // again.
            _lockImage.rectTransform.rotation = Quaternion.identity;
            _jiggleCoroutine = null;
        }
    }
}
