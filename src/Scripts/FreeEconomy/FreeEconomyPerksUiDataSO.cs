/*
 * Asset holding a list of perk UI entries, with a map keyed by perk type that is built lazily from
 * the list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BoardKings.FreeEconomy {
    [CreateAssetMenu(menuName = "Scriptables/Free economy perks UI data")]
    public class FreeEconomyPerksUiDataSO : ScriptableObject {
        public List<FreeEconomyPerksUiData> FreeEconomyPerksData;

        private Dictionary<LoginSettings.PerkTimerType, FreeEconomyPerksUiData> _freeEconomyPerksDataMap;

        public Dictionary<LoginSettings.PerkTimerType, FreeEconomyPerksUiData> FreeEconomyPerksDataMap {
            get {
                // The map is built once on first access and then cached, so later changes to the
                // list are not reflected. If a type appears twice, the last entry wins.
                if (_freeEconomyPerksDataMap == null) {
                    _freeEconomyPerksDataMap = new Dictionary<LoginSettings.PerkTimerType, FreeEconomyPerksUiData>();
                    foreach(var data in FreeEconomyPerksData) {
                        _freeEconomyPerksDataMap[data.Type] = data;
                    }
                }
                return _freeEconomyPerksDataMap;
            }
        }
    }
}
