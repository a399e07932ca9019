/*
 * Shows the new gem amount as a plain integer, setting the text before the base Play starts the
 * popup.
 */
using BoardKings.GUI.OverlayPopup;
using UnityEngine;

namespace BoardKings.GUI.LevelUp
{
    public class TownHallLevelUpPanelView : BaseOverlayPopupView
    {
        [SerializeField]
        private UnityEngine.UI.Text _gemsAmountText;

        public int NewGemsAmount { get; set; }

        public override void Play()
        {
            _gemsAmountText.text = NewGemsAmount.ToString();
            base.Play();
        }  
    }
}
