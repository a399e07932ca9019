/*
 * Shows the coin, gem and roll bonuses as "+N" labels and raises two signals when the connect
 * button is clicked. BeforeConnectingToFacebookSignal is dispatched first and
 * ConnectToFacebookClickedSignal second. Listeners of the first, such as FacebookRewardsDialog,
 * therefore run before the mediator starts the connection.
 */
using BoardKings.Utils;
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.FacebookRewardsComponent
{
    public class FacebookRewardsComponentView : View
    {
        private const string BONUS_TEMPLATE = "+{0}";

        [SerializeField]
        private Text _coinsRewardText;
        [SerializeField]
        private Text _gemsRewardText;
        [SerializeField]
        private Text _rollsRewardText;
        [SerializeField]
        private GameObject _connectButton;

        private int _coins, _gems, _rolls;

        public Signal BeforeConnectingToFacebookSignal = new Signal();
        public Signal ConnectToFacebookClickedSignal = new Signal();

        public void SetRewardValues(long coins, int gems, int rolls)
        {
            // Narrowed from long to int before formatting, so only values within int range display
            // as given.
            _coins = (int)coins;
            _gems = gems;
            _rolls = rolls;

            UpdateRewardValues(_coins, _gems, _rolls);
        }

        private void UpdateRewardValues(int coins, int gems, int rolls)
        {
            // Coins go through the short cash format before the "+" is added, while gems and rolls
            // are shown as plain numbers, e.g. 5 gems becomes "+5".
            _coinsRewardText.text = string.Format(BONUS_TEMPLATE, StringFormattingUtils.GetShortFormatCash(coins));
            _gemsRewardText.text = string.Format(BONUS_TEMPLATE, gems);
            _rollsRewardText.text = string.Format(BONUS_TEMPLATE, rolls);
        }

        public void ConnectToFacebookButtonClicked()
        {
            BeforeConnectingToFacebookSignal.Dispatch();
            ConnectToFacebookClickedSignal.Dispatch();
        }

        protected override void OnDisable()
        {
            StopAllCoroutines();
        }
    }
}
