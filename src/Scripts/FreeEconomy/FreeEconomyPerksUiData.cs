/*
 * Serializable inspector entry that maps a perk timer type to its display name, icon and colors.
 */
using System;
using UnityEngine;

namespace BoardKings.FreeEconomy {
    [Serializable]
    public class FreeEconomyPerksUiData {
        public string Name;
        public LoginSettings.PerkTimerType Type;
        public Sprite Icon;
        public Color PerkColor;
        public Color IconColor;
    }
}
