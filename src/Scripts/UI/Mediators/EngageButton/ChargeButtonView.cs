/*
 * Call-out view for the current multiplier. A multiplier of 1 shows the default icon and color;
 * any other value shows a colored label. Clicks go to the callback the mediator assigns.
 */
using System;
using BoardKings.Multipliers;
using MideRel.Extensions;
using UnityEngine;
using UnityEngine.UI;

#region using statements


#endregion

namespace BoardKings.EngageButton {
    public class ChargeButtonView : BaseCallOutButtonView {

        #region constants

        private const string MULTIPLIER_FORMAT = "x{0}";

        #endregion

        #region inspector data

        [SerializeField]
        private GameObject _iconDefault;

        [SerializeField]
        private Text _multiplierLabel;

        [SerializeField]
        private string _defaultColor;

        #endregion

        public Action OnClickedAction;

        public void OnClicked() {
            OnClickedAction.SafeInvoke();
        }

        public void ConfigureVisuals(MultiplierSetting setting) {
            // A null setting leaves the visuals unchanged.
            if (setting == null) {
                return;
            }

            ConfigureColor(setting.Multiplier == 1 ? _defaultColor : setting.Color);
            ConfigureText(setting);
        }

        private void ConfigureText(MultiplierSetting setting) {
            bool usingDefaultIcon = setting.Multiplier == 1;

            _iconDefault.SetActive(usingDefaultIcon);
            _multiplierLabel.gameObject.SetActive(!usingDefaultIcon);

            // The text is written even when the label is hidden; a multiplier of 3 gives x3.
            _multiplierLabel.text = string.Format(MULTIPLIER_FORMAT, setting.Multiplier.ToString());
        }
    }
}
