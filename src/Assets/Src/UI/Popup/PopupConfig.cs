/*
 * Collects settings for a popup's elements by element name and applies them in one pass. Callers
 * fill the config with setters such as SetText, SetOnClick and SetClickToClose, then call
 * ApplyToPopup. ApplyToPopup walks the popup's elements and, for each one whose ElementName has
 * entries, registers click and input handlers, sets text, input text, sprite and color, and
 * finally sets visibility. Names that match no element are ignored, and elements without entries
 * are left as they are.
 */
using System;
using System.Collections.Generic;
using MideRel.Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.Popup
{
    public class PopupConfig
    {
        /// <summary>
        /// Each dictionary maps an element name to one setting, so calling a setter twice for the
        /// same name keeps only the last value.
        /// </summary>
        private readonly Dictionary<string, Sprite> _spriteByElementId;
        private readonly Dictionary<string, Color> _spriteColorByElementId;
        private readonly Dictionary<string, string> _textByElementId;
        private readonly Dictionary<string, string> _inputTextByElementId;
        private readonly Dictionary<string, Action> _callbackByElementId;
        private readonly Dictionary<string, bool> _visibilityByElementId;
        private readonly Dictionary<string, Action> _textInputEditEndCallbackByElementId;
        private readonly Dictionary<string, InputField.OnValidateInput> _textInputOnValidateInputCallbackByElementId;
        /// <summary>
        /// Names whose click closes the popup; because this is a set, marking a name twice has no
        /// extra effect.
        /// </summary>
        private readonly HashSet<string> _clickToClose;
        private readonly Action<PopupView> _onShow;

        public PopupConfig()
        {
            _spriteByElementId = new Dictionary<string, Sprite>();
            _textByElementId = new Dictionary<string, string>();
            _inputTextByElementId = new Dictionary<string, string>();
            _spriteColorByElementId = new Dictionary<string, Color>();
            _callbackByElementId = new Dictionary<string, Action>();
            _visibilityByElementId = new Dictionary<string, bool>();
            _textInputEditEndCallbackByElementId = new Dictionary<string, Action>();
            _textInputOnValidateInputCallbackByElementId = new Dictionary<string, InputField.OnValidateInput>();
            _clickToClose = new HashSet<string>();
        }

        public void SetText(string elementName, string text)
        {
            _textByElementId[elementName] = text;
        }

        public void SetInputText(string elementName, string text)
        {
            _inputTextByElementId[elementName] = text;
        }

        /// <summary>
        /// Reads from the popup rather than from this config. It returns the text of the first
        /// element named elementName, or null when no element has that name.
        /// </summary>
        public string GetText(string elementName, PopupView popup)
        {
            foreach (PopupElementView popupElement in popup.GetElements())
            {
                if (popupElement.ElementName == elementName)
                {
                    return popupElement.GetText();
                }
            }

            return null;
        }

        public void SetSprite(string elementName, Sprite sprite)
        {
            _spriteByElementId[elementName] = sprite;
        }

        public void SetColor(string elementName, Color color)
        {
            _spriteColorByElementId[elementName] = color;
        }

        public void SetOnClick(string elementName, Action onClick)
        {
            _callbackByElementId[elementName] = onClick;
        }

        public void SetOnTextInputEditEnd(string elementName, Action onEditEnd)
        {
            _textInputEditEndCallbackByElementId[elementName] = onEditEnd;
        }

        public void AddValidateInput(string elementName, InputField.OnValidateInput validateInput)
        {
            _textInputOnValidateInputCallbackByElementId[elementName] = validateInput;
        }

        public void SetClickToClose(string elementName)
        {
            _clickToClose.Add(elementName);
        }

        /// <summary>
        /// Applied through SetActive on the element's GameObject, so false deactivates the whole
        /// element object.
        /// </summary>
        public void SetVisible(string elementName, bool value)
        {
            _visibilityByElementId[elementName] = value;
        }

        /// <summary>
        /// For a click-to-close element that also has a callback, popup.Close is registered before
        /// the callback. Visibility is applied last, after text, sprite and color, so a hidden
        /// element still receives its other settings.
        /// </summary>
        private void ApplyToElement(PopupView popup, PopupElementView e)
        {
            if (_clickToClose.Contains(e.ElementName))
            {
                e.AddOnClick(popup.Close);
            }
            if (_callbackByElementId.ContainsKey(e.ElementName))
            {
                e.AddOnClick(_callbackByElementId[e.ElementName]);
            }
            if (_textInputEditEndCallbackByElementId.ContainsKey(e.ElementName))
            {
                e.TextInputEditEnd(_textInputEditEndCallbackByElementId[e.ElementName]);
            }
            if (_textInputOnValidateInputCallbackByElementId.ContainsKey(e.ElementName))
            {
                e.AddValidateInput(_textInputOnValidateInputCallbackByElementId[e.ElementName]);
            }
            if (_textByElementId.ContainsKey(e.ElementName))
            {
                e.SetText(_textByElementId[e.ElementName]);
            }
            if (_inputTextByElementId.ContainsKey(e.ElementName))
            {
                e.SetInputText(_inputTextByElementId[e.ElementName]);
            }
            if (_spriteByElementId.ContainsKey(e.ElementName))
            {
                e.SetSprite(_spriteByElementId[e.ElementName]);
            }
            if (_spriteColorByElementId.ContainsKey(e.ElementName))
            {
                e.SetColor(_spriteColorByElementId[e.ElementName]);
            }
            if (_visibilityByElementId.ContainsKey(e.ElementName))
            {
                e.gameObject.SetActive(_visibilityByElementId[e.ElementName]);
            }
        }

        /// <summary>
        /// Call this after all setters, because settings added later are not applied unless
        /// ApplyToPopup runs again. _onShow is invoked with the popup only after every element has
        /// been configured.
        /// </summary>
        public void ApplyToPopup(PopupView popup)
        {
            foreach (PopupElementView e in popup.GetElements())
            {
                ApplyToElement(popup, e);
            }

            _onShow.SafeInvoke(popup);
        }
    }
}
