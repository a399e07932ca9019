/*
 * Unity input component that deactivates its own GameObject on Awake and lets a coroutine wait for
 * a pointer press on it. While the object is inactive it receives no pointer events, so something
 * must activate it first.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

namespace BoardKings.LayoutGame
{

    public class MiniGameInputNew : MonoBehaviour, IPointerDownHandler
    {

        public Action<float> OnValueChanged;

        private bool _isInputSuccess;

        public void Awake()
        {
            gameObject.SetActive(false);
        }

        public IEnumerator WaitTillInputSuccess()
        {
            // Clearing the flag before the loop means a press that came before this coroutine
            // started does not end the wait; only a later OnPointerDown does.
            _isInputSuccess = false;
            while (!_isInputSuccess)
            {
                yield return null;
            }
            
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            _isInputSuccess = true;
        }
    }
}
