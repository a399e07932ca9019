/*
 * Serializable pair of a currency display type and a target GameObject.
 */
using System;
using UnityEngine;

namespace BoardKings.GUI.MainPanel
{
    [Serializable]
    public class CurrencyDisplayConfig
    {
        public CurrencyDisplayType Type;
        public GameObject Target;
    }
}
