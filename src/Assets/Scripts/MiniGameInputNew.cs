/*
 * A pointer-press gate. The object deactivates itself in Awake. WaitTillInputSacces clears the
 * flag and yields every frame until a pointer-down on this object sets it.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

public class MiniGameInputNew : MonoBehaviour, IPointerDownHandler
{
    public Action<float> OnValueChanged;

    private bool isInputSacces;
    
    public void Awake()
    {
        gameObject.SetActive(false);
    }

    public IEnumerator WaitTillInputSacces()
    {
        isInputSacces = false;
        
        while (isInputSacces == false)
        {
            yield return null;
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        isInputSacces = true;
    }
}
