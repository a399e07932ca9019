/*
 * Shows mission energy as plain integer text, and can hide or show that text without touching the
 * rest of the bar.
 */
using BoardKings.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.MissonQuest
{
    public class MissionQuestEnergyBarView : MonoBehaviour
    {
        [SerializeField] Text _energyText = null;

        public void SetEnergy(int energy)
        {
            _energyText.text = energy.ToString();
        }

        public void ShowHideText(bool show)
        {
            GameObjectUtils.SafeSetActive(_energyText.gameObject, show);
        }
    }
}
