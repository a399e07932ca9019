/*
 * Builds a stacked list of multiplier buttons under the list holder, keyed by MultiplierId. Each
 * button is placed at the accumulated height of the buttons before it, and the next button's size
 * is scaled by the width and height modifiers. A rebuild requested while the panel is visible is
 * stored and invoked on the next show. Button presses are forwarded as OnMultiplierChosenSignal,
 * and showing or hiding staggers the button animations across the overlay fade duration. Sticker
 * pack sprites are resolved per setting, falling back to a default indicator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BoardKings.EngageButton;
using BoardKings.GUI.Popup;
using BoardKings.GUI.StickerBook;
using BoardKings.StickerSystem;
using BoardKings.Utils.DelayDispatch;
using DG.Tweening;
using MideRel.Extensions;
using strange.extensions.signal.impl;
using UnityEngine;

namespace BoardKings.Multipliers
{
    public class MultiplierPanelView: BaseBonusesPanelView
    {
        public readonly Signal<MultiplierSetting> OnMultiplierChosenSignal = new Signal<MultiplierSetting>();
        public readonly Signal OnInfoButtonPressedSignal = new Signal();
        
        [SerializeField] private float _buttonHeight;
        [SerializeField] private float _buttonWidth;
        [SerializeField] private float _buttonHeightModifier;
        [SerializeField] private float _buttonWidthModifier;
        [SerializeField] private float _buttonMargin;
        [SerializeField] private float _panelBufferMargin;
        [SerializeField] private MultiplierButton _buttonPrefab;
        
        /// <summary>
        /// The running height of the buttons placed so far, including margins; it is also the
        /// vertical offset handed to the next button.
        /// </summary>
        private float _totalButtonsHeight;
        /// <summary>
        /// The size of the next button, multiplied by the modifiers after each button is created.
        /// With a height of 100 and a modifier of 0.9, the buttons are 100, 90 and 81 tall.
        /// </summary>
        private float _nextButtonHeight;
        private float _nextButtonWidth;
        private Sprite _fallbackStickerStyleSprite;
        private StickerPackSkin[] _stickerStyleSprites;

        /// <summary>
        /// A rebuild queued while the panel was visible. Only the latest request is kept;
        /// ShowHidePanel invokes it once on show and then clears it.
        /// </summary>
        private Action _onShowHandler;

        /// <summary>
        /// Buttons keyed by MultiplierId. The map is used to skip duplicates when adding and to
        /// reach every button for lock and sticker updates.
        /// </summary>
        private Dictionary<int, MultiplierButton> _multiplierButtonsMapping = new Dictionary<int, MultiplierButton>();

        [PostConstruct]
        public void OnInitialize()
        {
            _totalButtonsHeight = 0;
            _nextButtonHeight = _buttonHeight;
            _nextButtonWidth = _buttonWidth;
            _fallbackStickerStyleSprite = StickerExtensions.GetFallbackPackIndicator();
        }
        
        /// <summary>
        /// Replaces every button. If the panel is visible, the call is stored in `_onShowHandler`
        /// instead of running now.
        /// </summary>
        public void InitializeButtons(
            List<MultiplierSetting> multiplierSettings,
            int playerLevel,
            IDelayedDispatcher delayedDispatcher,
            bool stickersAvailable)
        {
            if (_isPanelVisible)
            {
                _onShowHandler = () => 
                    InitializeButtons(multiplierSettings, playerLevel, delayedDispatcher, stickersAvailable);
                return;
            }
            
            ClearOldButtons();
            
            // An empty list marks the panel unavailable and collapses the button area; the old
            // buttons were already cleared above.
            if (multiplierSettings.IsNullOrEmpty())
            {
                SetPanelAvailable(false);
                SetButtonAreaHeight(0);
                return;
            }

            _delayedDispatcher = delayedDispatcher;
            // Resets the layout accumulators so the first button starts at offset 0 with the base
            // size.
            _totalButtonsHeight = 0;
            _nextButtonHeight = _buttonHeight;
            _nextButtonWidth = _buttonWidth;
            for (var i = 0; i < multiplierSettings.Count; i++)
            {
                var setting = multiplierSettings[i];
                CreateNextButton(setting, playerLevel, stickersAvailable);
            }

            // The area height is the total button height plus the buffer. For example, buttons of
            // 100, 90 and 81 with a margin of 10 give 301, and a buffer of 20 makes 321.
            SetButtonAreaHeight(_totalButtonsHeight + _panelBufferMargin);
            SetPanelAvailable(_multiplierButtonsMapping.Count > 0);
        }
        
        /// <summary>
        /// Only stores the skins; existing buttons pick them up when UpdateStickersAvailable runs.
        /// </summary>
        public void SetStickerRewardSprites(StickerPackSkin[] packSkins)
        {
            _stickerStyleSprites = packSkins;
        }

        public void UpdateLocksState(int playerLevel)
        {
            foreach (var pair in _multiplierButtonsMapping)
            {
                pair.Value.UpdateLockState(playerLevel);
            }
        }

        /// <summary>
        /// A button gets a pack indicator only when its setting has a RewardPackStyleId and
        /// stickers are available; otherwise the button receives null.
        /// </summary>
        public void UpdateStickersAvailable(bool stickersAvailable)
        {
            foreach (var pair in _multiplierButtonsMapping)
            {
                var setting = pair.Value.CurrentSettings;
                var indicatorsAvailable = !string.IsNullOrEmpty(setting.RewardPackStyleId) && stickersAvailable;
                pair.Value.UpdateRewardPack(
                    indicatorsAvailable, 
                    indicatorsAvailable ? GetPackStyle(setting.RewardPackStyleId) : null);
            }
        }
        
        /// <summary>
        /// Appends a button below the existing ones using the current accumulators. It ignores null
        /// settings, settings above the player level and ids that already have a button, and it
        /// leaves panel availability unchanged.
        /// </summary>
        public void AddNewlyAvailableMultiplier(MultiplierSetting setting, int playerLevel, bool stickersAvailable)
        {
            if (setting == null || 
                setting.ShowLevel > playerLevel || 
                _multiplierButtonsMapping.ContainsKey(setting.MultiplierId))
            {
                return;
            }

            CreateNextButton(setting, playerLevel, stickersAvailable);
            SetButtonAreaHeight(_totalButtonsHeight + _panelBufferMargin);
        }
        
        /// <summary>
        /// Returns false and does nothing more when the base refuses the change. On show, any
        /// deferred rebuild runs before the buttons animate in.
        /// </summary>
        public override bool ShowHidePanel(bool show)
        {
            if (!base.ShowHidePanel(show))
            {
                return false;
            }

            if (show)
            {
                _onShowHandler.SafeInvoke();
                _onShowHandler = null;
            }
            
            // Buttons appear after the initial item delay, while hiding starts immediately.
            ShowHideButtons(show, show ? _initialItemApperanceDelay : 0f);

            return true;
        }

        public void OnInfoButtonPressed()
        {
            OnInfoButtonPressedSignal.Dispatch();
        }
        
        /// <summary>
        /// Spreads the button toggles across the overlay fade duration. With 0.3 s and three
        /// buttons, each starts 0.1 s after the previous one. Hiding walks the buttons in reverse
        /// order.
        /// </summary>
        private void ShowHideButtons(bool show, float buttonStartDelay)
        {
            if (_multiplierButtonsMapping.IsNullOrEmpty())
            {
                return;
            }
            
            var buttons = show
                ? _multiplierButtonsMapping
                : _multiplierButtonsMapping.Reverse();
            
            var buttonDelayInterval = _overlayFadeDuration / _multiplierButtonsMapping.Count;
            var currentButtonDelay = buttonStartDelay;
            foreach (var pair in buttons)
            {
                var button = pair.Value;
                button.ToggleShowHide(show, false, currentButtonDelay);
                currentButtonDelay += buttonDelayInterval;
            }
        }

        /// <summary>
        /// Places the button at the current offset and registers it by MultiplierId; Dictionary.Add
        /// throws on a duplicate id, which the callers avoid by clearing the map or checking it
        /// first. The method then advances the offset and scales the next size.
        /// </summary>
        private void CreateNextButton(MultiplierSetting setting, int playerLevel, bool stickersAvailable)
        {
            var newButton = Instantiate(_buttonPrefab, _listHolder, false);
            
            newButton.InitializeButton(
                setting,
                _nextButtonWidth,
                _nextButtonHeight,
                _totalButtonsHeight,
                playerLevel,
                stickersAvailable,
                stickersAvailable ? GetPackStyle(setting.RewardPackStyleId) : null,
                OnMultiplierChosen);

            _multiplierButtonsMapping.Add(setting.MultiplierId, newButton);
            
            _totalButtonsHeight += _nextButtonHeight + _buttonMargin;
            _nextButtonHeight *= _buttonHeightModifier;
            _nextButtonWidth *= _buttonWidthModifier;
        }
        
        /// <summary>
        /// Returns null for an empty id. Otherwise it returns the matching skin's indication sprite
        /// when one exists, or the fallback sprite loaded in OnInitialize.
        /// </summary>
        private Sprite GetPackStyle(string styleId)
        {
            if (string.IsNullOrEmpty(styleId))
            {
                return null;
            }
            
            var style = _fallbackStickerStyleSprite;
            var skin = _stickerStyleSprites.GetSkinById(styleId);
            if (skin != null && !skin.IndicationSprite.IsNull())
            {
                style = skin.IndicationSprite;
            }

            return style;
        }

        /// <summary>
        /// Clears the holder's children and the mapping together, so the dictionary keeps no
        /// entries for cleared buttons.
        /// </summary>
        private void ClearOldButtons()
        {
            _listHolder.ClearChildren();
            _multiplierButtonsMapping.Clear();
        }

        private void OnMultiplierChosen(MultiplierSetting setting)
        {
            OnMultiplierChosenSignal.Dispatch(setting);
        }
    }
}
