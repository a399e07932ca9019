/*
 * Clickable test object that a coroutine can wait on. WaitToCollect yields once per frame until a
 * pointer click sets IsCollected, and the optional callback from Init runs on every click,
 * repeated clicks included.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;


public class CollectableObject : MonoBehaviour, IPointerClickHandler
{
    private Action _calBack;

    public bool IsCollected;

    /// <summary>
    /// Replaces any earlier callback and clears the collected flag, so the object can be reused.
    /// </summary>
    public void Init(Action calBack = null)
    {
        _calBack = calBack;
        ResetTrigger();
    }

    public void ResetTrigger()
    {
        IsCollected = false;
    }

    public IEnumerator WaitToCollect()
    {
        while (!IsCollected)
        {
            yield return null;
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        print("CollectableObject");
        // Set before the callback, so the callback already sees the object as collected.
        IsCollected = true;

        if (_calBack != null)
        {
            _calBack();
        }
    }
}
