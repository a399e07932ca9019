/*
 * Shows the new piggy bank amount formatted by GetCommaCurrency, setting the text before the base
 * Play starts the popup.
 */
using BoardKings.GUI.OverlayPopup;
using BoardKings.Utils;
using UnityEngine;

namespace BoardKings.GUI.LevelUp
{
    public class PiggyBankLevelUpPanelView : BaseOverlayPopupView
    {
        [SerializeField]
        private UnityEngine.UI.Text _piggyBankAmountText;

        public long NewPiggyBankAmount { get; set; }

        public override void Play()
        {
            _piggyBankAmountText.text = this.NewPiggyBankAmount.GetCommaCurrency();
            base.Play();
        }
    }
}
