/*
 * Keeps perk card controllers keyed by perk type. Clear hides them and moves them under the unused
 * holder. Cards not yet in the dictionary are loaded from Resources by a name built from the perk
 * type. PerkClickedignal passes perk clicks on to listeners.
 */
using UnityEngine;
using BoardKings.LevelUp;
using strange.extensions.signal.impl;
using System.Collections.Generic;
using BoardKings.LevelUp.Communication;
using BoardKings.Utils;

namespace BoardKings.GUI.LevelUp
{
    public class LevelUpPerksController : MonoBehaviour
    {
        [SerializeField]
        private Transform _perksHolder;

        [SerializeField]
        private Transform _unusedPerksHolder;

        public readonly Signal<PerkData>  PerkClickedignal = new Signal<PerkData>();

        private const string PERK_RESOURCE_PATH_FORMAT = "Perk_{0}";

        private Dictionary<LevelUpPerkType,
                            BasePerkPanelController> _perkControllers = new Dictionary<LevelUpPerkType, BasePerkPanelController>();

        public void Clear()
        {
            // Controllers are hidden and moved to the unused holder but stay in the dictionary, so
            // GetPerkCard can return them later.
            foreach(var perkController in _perkControllers.Values)
            {
                perkController.Hide();
                perkController.MoveTo(_unusedPerksHolder);
            }
        }

        public void AddReward(PerkData perkData)
        {
        }

        private BasePerkPanelController GetPerkCard(LevelUpPerkType perkType)
        {
            BasePerkPanelController perkCard;
            if(_perkControllers.TryGetValue(perkType, out perkCard))
            {
                return perkCard;
            }

            return LoadPerkCard(perkType);
        }

        private BasePerkPanelController LoadPerkCard(LevelUpPerkType perkType)
        {
            // The enum member's name is put into the format, so each perk type needs a prefab
            // named after it under a Resources folder.
            var perkResourcePath = string.Format(PERK_RESOURCE_PATH_FORMAT, perkType);
            var prefab = Resources.Load(perkResourcePath);
            if(prefab == null)
            {
                // A missing prefab gives null, and callers must handle a null card.
                return null;
            }

            // The clone is created under the unused holder and starts inactive until it is shown.
            var perkClone = Instantiate(prefab, _unusedPerksHolder, false) as GameObject;
            GameObjectUtils.SafeSetActive(perkClone, false);

            return perkClone.GetComponent<BasePerkPanelController>();
        }

        private void OnPerkClicked(PerkData perkData)
        {
            PerkClickedignal.Dispatch(perkData);
        }
    }
}
