/*
 * Serializable record of a layout's id, name, version and test index, plus its mayor chat,
 * portrait and model references.
 */
using System;
using UnityEngine;

namespace BoardKings.Layouts.Tool
{
    [Serializable]
    public class LayoutConnectionsData
    {
        public int TestIndex;
        public string Id;
        public string Name;
        public int Version;
  

        public GameObject MayorChat;
        public Sprite MayorPortrait;
        public GameObject MayorBunny;
    }
}
