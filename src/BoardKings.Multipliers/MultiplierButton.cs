/*
 * Drives one multiplier choice button. InitializeButton sizes and places it, then
 * UpdateButtonMultiperSetting fills its texts, background color, lock state, reward pack icon and
 * decorative effects from a MultiplierSetting. UpdateLockState compares the player level with the
 * setting's UnlockLevel, and the resulting _locked flag decides whether the reward pack icon may
 * show and what a click does. An unlocked click passes the current setting to the stored callback,
 * while a locked click plays a DOTween animation that swaps the texts for the unlock hint and then
 * reverses itself. OnDisable rewinds that animation.
 */
using System;
using BoardKings.EngageButton;
using BoardKings.Utils;
using DG.Tweening;
using MideRel.Extensions;
using MideRel.Logs;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.Multipliers
{
    public class MultiplierButton : BaseBonusItem
    {
        /// <summary>
        /// Filled with UnlockLevel + 1, so UnlockLevel 4 reads "UNLOCKS AT LEVEL 5".
        /// </summary>
        private const string UNLOCKS_AT_TEXT_FORMAT = "UNLOCKS AT LEVEL {0}";
        private const string MULTIPLIER_TEXT_FORMAT = "x{0}";
        /// <summary>
        /// Effect name accepted without enabling anything and without a log entry.
        /// </summary>
        private const string NO_EFFECT = "none";

        private const string SPARKLE_TYPE_EFFECT = "sparkle";
        private const string SPARKLE_SHINE_TYPE_EFFECT = "sparkleshine";
        private const string BEVEL_EFFECT = "bevel";

        [SerializeField]
        private Text _titleText;
        [SerializeField]
        private Text _multiplierText;
        [SerializeField]
        private Text _unlockText;
        [SerializeField]
        private CanvasGroup _buttonTextGroup;
        /// <summary>
        /// Title and multiplier font size is the button height times this ratio, truncated; height
        /// 100 with ratio 0.35 gives 35.
        /// </summary>
        [SerializeField]
        private float _fontSizeToHeightRatio;
        [SerializeField]
        private float _unlockFontSizeToHeightRatio;
        [SerializeField]
        private RectTransform _lockIconHolder;
        [SerializeField]
        private RectTransform _lockNewLocation;

        [SerializeField]
        private Color _multiplierTextColor;
        [SerializeField]
        private Color _disabledTextColor;
        [SerializeField]
        private Color _unlockTextColor;

        [SerializeField]
        private float _shineBrightness;
        [SerializeField]
        private float _lockAnimationFadeDuration = 0.3f;
        [SerializeField]
        private float _lockAnimationFadeInDelay = 0.2f;
        [SerializeField]
        private float _lockAnimationReverseDelay = 1;
        /// <summary>
        /// Target scale for the lock icon in both the show and the hide sequence; the curve on each
        /// tween shapes how it gets there.
        /// </summary>
        [SerializeField]
        private Vector3 _lockAnimationScale;
        [SerializeField]
        private AnimationCurve _lockScaleAnimationCurve;

        [SerializeField]
        private GameObject _sparkleEffect;
        [SerializeField]
        private GameObject _sparkleShineEffect;
        [SerializeField]
        private GameObject[] _bevelEffect;
        [SerializeField]
        private Image _shineImage;

        [SerializeField]
        private GameObject _rewardPackIcon;
        [SerializeField]
        private Image _rewardPackIconImage;

        private MultiplierSetting _multiplierSettings;
        private Action<MultiplierSetting> _onClick;
        /// <summary>
        /// Set by UpdateLockState; true while the player level is below the setting's UnlockLevel.
        /// </summary>
        private bool _locked = false;

        /// <summary>
        /// Built on the first locked click and kept for later clicks; the hide sequence is nested
        /// at the end of the show sequence.
        /// </summary>
        private Sequence _showLockedSequence;
        private Sequence _hideLockedSequence;
        /// <summary>
        /// Stops a new lock animation from starting until the hide part of the current one
        /// completes.
        /// </summary>
        private bool _isPlayingLockedAnimation;

        public MultiplierSetting CurrentSettings
        {
            get
            {
                return _multiplierSettings;
            }
        }

        public void InitializeButton(MultiplierSetting setting, float width, float height, float yPosition, int playerLevel,
            bool showPackReward, Sprite rewardPackSprite, Action<MultiplierSetting> clickCallback)
        {
            _onClick = clickCallback;
            _cachedTransform = transform as RectTransform;
            _cachedTransform.sizeDelta = new Vector2(width, height);
            _cachedTransform.anchoredPosition = new Vector2(0, yPosition);

            // The button starts at zero scale, so it stays invisible until it is scaled up.
            _cachedTransform.localScale = Vector3.zero;

            int fontSize = (int)(height * _fontSizeToHeightRatio);
            _titleText.fontSize = fontSize;
            _multiplierText.fontSize = fontSize;

            // The unlock hint starts fully transparent; only the lock animation fades it in.
            _unlockTextColor.a = 0;
            _unlockText.color = _unlockTextColor;
            _unlockText.fontSize = (int)(height * _unlockFontSizeToHeightRatio);

            // Content setup is shared with later updates through UpdateButtonMultiperSetting.
            UpdateButtonMultiperSetting(setting, playerLevel, showPackReward, rewardPackSprite);
        }

        public void UpdateButtonMultiperSetting(MultiplierSetting setting, int playerLevel, bool showPackReward, Sprite rewardPackSprite)
        {
            _multiplierSettings = setting;
            _multiplierSettings = setting;

            _titleText.text = _multiplierSettings.Title;
            _multiplierText.text = string.Format(MULTIPLIER_TEXT_FORMAT, _multiplierSettings.Multiplier);
            _unlockText.text = string.Format(UNLOCKS_AT_TEXT_FORMAT, _multiplierSettings.UnlockLevel + 1);

            Color color;
            // The background changes only when Color parses as an HTML color such as "#FF8800";
            // otherwise it keeps its previous color.
            if (ColorUtility.TryParseHtmlString(_multiplierSettings.Color, out color))
            {
                _itemBackground.color = color;
            }

            // Lock state is computed first because UpdateRewardPack refuses the icon while _locked
            // is true; when locked, UpdateLockState has already hidden the icon.
            UpdateLockState(playerLevel);
            if (!_locked)
            {
                // The pack icon needs both the caller's flag and a non-empty RewardPackStyleId.
                UpdateRewardPack(showPackReward && !string.IsNullOrEmpty(setting.RewardPackStyleId), rewardPackSprite);
            }

            // Effects run last so the sparkle shine color is blended from the background set
            // above. HandleSingleEffect only enables effect objects, so effects switched on by an
            // earlier setting stay on.
            HandleEffects(_multiplierSettings.Effect);
        }

        public void UpdateLockState(int playerLevel)
        {
            // Nothing to compare against until a setting has been assigned.
            if (_multiplierSettings == null)
            {
                return;
            }

            // Example: UnlockLevel 5 locks the button at player level 4 and unlocks it at level 5.
            _locked = playerLevel < _multiplierSettings.UnlockLevel;
            _lockIconHolder.gameObject.SafeSetActive(_locked);

            Color textColor = _locked ? _disabledTextColor : _multiplierTextColor;
            _titleText.color = textColor;
            _multiplierText.color = textColor;

            if (_locked)
            {
                _rewardPackIcon.SafeSetActive(false);
            }
        }

        public void UpdateRewardPack(bool showRewardPack, Sprite rewardPackSprite)
        {
            // The icon shows only when requested and the button is unlocked, whichever caller
            // asks.
            if (!showRewardPack || _locked)
            {
                _rewardPackIcon.SafeSetActive(false);
                return;
            }

            _rewardPackIcon.SafeSetActive(true);
            _rewardPackIconImage.sprite = rewardPackSprite;
        }

        public void OnButtonClicked()
        {
            // Clicks on a button that is not active in the hierarchy are ignored, so no animation
            // starts on a hidden object.
            if (!gameObject.activeInHierarchy)
            {
                return;
            }

            if (_locked)
            {
                PlayUnlockAnimation();
            }
            else
            {
                _onClick.SafeInvoke(_multiplierSettings);
            }
        }

        private void PlayUnlockAnimation()
        {
            // A click during a running lock animation does nothing.
            if (_isPlayingLockedAnimation)
            {
                return;
            }

            _isPlayingLockedAnimation = true;
            // After the first click the sequences already exist, so this branch plays the stored
            // show sequence instead of building new tweens.
            if (_showLockedSequence != null)
            {
                _showLockedSequence
                    // Wait Unlock/Lock Animation to end before starting reverse animation
                    .AppendInterval(_lockAnimationReverseDelay)
                    .Append(_hideLockedSequence.Play());
                _showLockedSequence.Play();
                return;
            }

            // The icon's starting x is captured before any tween runs so the hide sequence can
            // move it back there.
            float currentLocalX = _lockIconHolder.localPosition.x;

            // Unlock/Lock animation
            _showLockedSequence = DOTween.Sequence();
            _showLockedSequence.SetRecyclable(true)
                // Start fading both the multiplier and its button
                .Insert(0, _buttonTextGroup.DOFade(0, _lockAnimationFadeDuration))
                .Insert(0, _lockIconHolder.DOScale(_lockAnimationScale, _lockAnimationFadeDuration)
                    .SetEase(_lockScaleAnimationCurve))
                .Insert(0, _lockIconHolder.DOLocalMoveX(_lockNewLocation.localPosition.x, _lockAnimationFadeDuration))
                .Insert(0, _unlockText.DOFade(1, _lockAnimationFadeDuration).SetDelay(_lockAnimationFadeInDelay));

            // Mirror of the show sequence: the unlock hint fades out, the icon returns to its
            // captured x and the button texts fade back in after the fade-in delay.
            _hideLockedSequence = DOTween.Sequence();
            _hideLockedSequence.SetRecyclable(true)
                .Insert(0, _unlockText.DOFade(0, _lockAnimationFadeDuration))
                .Insert(0, _lockIconHolder.DOScale(_lockAnimationScale, _lockAnimationFadeDuration)
                    .SetEase(_lockScaleAnimationCurve))
                .Insert(0, _lockIconHolder.DOLocalMoveX(currentLocalX, _lockAnimationFadeDuration))
                .Insert(0, _buttonTextGroup.DOFade(1, _lockAnimationFadeDuration).SetDelay(_lockAnimationFadeInDelay));

            // Paused so it does not start on its own; once appended, the show sequence drives it
            // after the reverse delay.
            _hideLockedSequence.Pause();

            // Wait Unlock/Lock Animation to end before starting reverse animation
            _showLockedSequence
                .AppendInterval(_lockAnimationReverseDelay)
                .Append(_hideLockedSequence.Play());

            // When the reverse finishes, both sequences are rewound to their start and the guard
            // is cleared so the next locked click can play again.
            _hideLockedSequence.OnComplete(() =>
            {
                _showLockedSequence.Rewind(true);
                _hideLockedSequence.Rewind(true);
                _isPlayingLockedAnimation = false;
            });
        }

        void OnDisable()
        {
            // No sequences exist until the first locked click, so there is nothing to reset.
            if (_showLockedSequence == null)
            {
                return;
            }

            // Rewinding restores the faded texts and the icon's position and scale, and clearing
            // the guard lets a re-enabled button animate again.
            _isPlayingLockedAnimation = false;
            _showLockedSequence.Rewind(true);
            _hideLockedSequence.Rewind(true);
        }

        private void HandleEffects(string effectsString)
        {
            if (effectsString.IsNullOrEmpty()) return;

            // Entries are split on ';' and not trimmed, so "sparkle;bevel" enables both, while
            // "sparkle; bevel" yields " bevel", which matches no case and is logged.
            var effects = effectsString.Split(';');
            foreach (var effect in effects)
            {
                HandleSingleEffect(effect);
            }
        }

        private void HandleSingleEffect(string effect)
        {
            // Lower-casing makes matching case-insensitive, so "Bevel" and "BEVEL" both enable the
            // bevel objects.
            effect = effect.ToLower();
            switch (effect)
            {
                case BEVEL_EFFECT:
                    for (int i = 0; i < _bevelEffect.Length; i++)
                    {
                        _bevelEffect[i].SafeSetActive(true);
                    }
                    break;
                case SPARKLE_TYPE_EFFECT:
                    _sparkleEffect.SafeSetActive(true);
                    break;
                case SPARKLE_SHINE_TYPE_EFFECT:
                    _sparkleShineEffect.SafeSetActive(true);
                    // The shine takes the background color moved toward white by _shineBrightness;
                    // 0.25 moves it a quarter of the way.
                    _shineImage.color = Color.Lerp(_itemBackground.color, Color.white, _shineBrightness);
                    break;
                default:
                    // Unknown names are logged, except the explicit "none".
                    if (effect != NO_EFFECT)
                    {
                        JellyLogger.InternalLogger.Log(string.Format("Effect {0} does not exist for multiplier buttons", effect));
                    }
                    break;
            }
        }
    }
}
