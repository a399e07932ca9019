/*
 * Serializable low/high object pair. Switch activates High and deactivates Low on a high result
 * and does the reverse otherwise, skipping whichever object is unset.
 */
using System;
using UnityEngine;

namespace MiniGames
{
    [Serializable]
    public class MiniGameSwitchableObjectData
    {
        public GameObject Low;
        public GameObject High;

        public void Switch(bool isHighResult)
        {
            if (Low != null) Low.SetActive(!isHighResult);
            if (High != null) High.SetActive(isHighResult);
        }
    }
}
