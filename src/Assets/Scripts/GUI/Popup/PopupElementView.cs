/*
 * Wraps one element of a popup so mediators can set its text, input text, sprite, color,
 * visibility and interactability, and attach click, end-edit and validation handlers. Components
 * are looked up on first use and cached, so every setter calls CacheComponentsIfNeeded before
 * touching one. Click callbacks are kept in a queue, and all of them run in the order they were
 * added on each pointer click.
 */
using System;
using System.Collections.Generic;
using strange.extensions.mediation.impl;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

namespace BoardKings.GUI.Popup
{
	public class PopupElementView : View, IPointerClickHandler
	{
		[SerializeField] private string _elementName = null;

		public string ElementName
		{
			// Falls back to the GameObject's name when no name is serialized, so an object named
			// "goButton" is found by that name without setting _elementName.
			get { return string.IsNullOrEmpty(_elementName) ? name : _elementName; }
			set { _elementName = value; }
		}
		
		private Text _text;
		private InputField _inputText;
		private SpriteRenderer _spriteRend;
		private Button _button;
		private bool _isCached = false;

		/// <summary>
		/// Used as an ordered list: OnPointerClick iterates without dequeuing, so every added
		/// callback fires again on each click.
		/// </summary>
		private Queue<Action> _onClickCallbackQueue = new Queue<Action>();

		public void OnPointerClick(PointerEventData e)
		{
			foreach(Action action in _onClickCallbackQueue)
			{
				action.Invoke();
			}
		}

        private void CacheComponentsIfNeeded()
        {
            if (_isCached)
            {
                return;
            }
            // GetComponent returns null for a component that is absent, so the element must carry
            // whichever component a setter uses.
            _spriteRend = GetComponent<SpriteRenderer>();
            _text = GetComponent<Text>();
            _inputText = GetComponent<InputField>();
            _button = GetComponent<Button>();
            _isCached = true;
        }

		public void SetInteractable(bool isInteractable)
		{
			// Turns off this behaviour as well as the Button's interactable flag, keeping the two
			// in step.
			enabled = isInteractable;
			CacheComponentsIfNeeded();
			_button.interactable = isInteractable;
		}

		public void SetSprite(Sprite sprite)
		{
            CacheComponentsIfNeeded();
			_spriteRend.sprite = sprite;
		}

		public void SetColor(Color color)
		{
            CacheComponentsIfNeeded();
			_spriteRend.color = color;
		}

		public void SetText(string text)
		{
			CacheComponentsIfNeeded();
			_text.text = text;
		}
		
		public void SetInputText(string text)
		{
			CacheComponentsIfNeeded();
			_inputText.text = text;
		}

        public string GetText()
        {
			CacheComponentsIfNeeded();
            return _text.text;
        }

        public void AddOnClick(Action onClick)
        {
            CacheComponentsIfNeeded();
 			_onClickCallbackQueue.Enqueue(onClick);
        }

		public void TextInputEditEnd(Action onEditEnd)
		{
			CacheComponentsIfNeeded();
			// The submitted string is ignored and only onEditEnd is invoked; each call adds
			// another listener.
			_inputText.onEndEdit.AddListener(delegate(string p_iTextGotInput) {onEditEnd(); return; });
		}

		public void AddValidateInput(InputField.OnValidateInput onValidateInput)
        {
			CacheComponentsIfNeeded();
            // Validators are combined into one multicast delegate, and with several of them the
            // returned char comes from the last one added.
            _inputText.onValidateInput += onValidateInput; 
        }
		public void SetVisible(bool value)
		{
			CacheComponentsIfNeeded();
			gameObject.SetActive(value);
		}
	}
}
