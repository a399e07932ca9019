/*
 * On Unity's Reset, gives the component a fresh GUID as its hidden ID unless it already has one.
 */
using System;
using UnityEngine;

public class AutomationTestObject : MonoBehaviour
{
    [HideInInspector]
    public string ID;

    void Reset()
    {
        if (string.IsNullOrEmpty(ID))
        {
            ID = Guid.NewGuid().ToString();
        }
    }
}
