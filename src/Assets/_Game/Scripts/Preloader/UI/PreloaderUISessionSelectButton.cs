/*
 * On a pointer click, invokes its serialized UnityEvent with the session type set on this
 * component in the inspector.
 */
using BoardKings.Game;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace BoardKings.Preloader.UI
{
    public class PreloaderUISessionSelectButton : MonoBehaviour, IPointerClickHandler
    {
        [System.Serializable]
        public class SessionSelectEvent : UnityEvent<BKSessionType> { }

        [SerializeField] private BKSessionType _sessionType;
        [SerializeField] private SessionSelectEvent _onClickEvent = default;
        
        public void OnPointerClick(PointerEventData e)
        {
            _onClickEvent.Invoke(_sessionType);
        }
    }
}
