/*
 * A serializable pairing of a currency display type with its sprite, set in the inspector.
 */
using System;
using BoardKings.GUI.MainPanel;
using UnityEngine;

namespace BoardKings.Path.Data
{
    [Serializable]
    public class CurrencyDisplayData
    {
        public CurrencyDisplayType DisplayType;
        public Sprite CurrencySprite;
    }
}
