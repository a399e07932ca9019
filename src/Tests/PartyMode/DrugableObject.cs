/*
 * Test drag target: the IDragHandler hook does nothing, and the parameterless methods only log
 * their own names.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DrugableObject : MonoBehaviour, IDragHandler
{
    public void OnDrag(PointerEventData eventData)
    {
        
    }

    public void OnDrag()
    {
        print("OnDrag");
    }

    public void OnDown()
    {
        print("OnDown");
    }

    public void OnUp()
    {
        print("OnUp");
    }

}
