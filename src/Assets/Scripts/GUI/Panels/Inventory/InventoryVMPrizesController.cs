/*
 * Fills a vending machine prize display: the reward amount and icon come from the prize's
 * resource, and the skin image is chosen through an ordering table.
 */
using BoardKings.Economy;
using BoardKings.Gatcha;
using BoardKings.Utils;
using RSG;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.InventoryPanel {
    public class InventoryVMPrizesController : MonoBehaviour {
        [SerializeField]
        private Image _skinImage;
        [SerializeField]
        private Text _rewardAmount;
        [SerializeField]
        private Image _prizeIcon;
        [SerializeField]
        private Sprite[] _skinImages;
        [SerializeField]
        private Sprite _coinSprite;
        [SerializeField]
        private Sprite _gemSprite;
        [SerializeField]
        private Sprite _rollSprite;

        public void SetPrize(VendingMachineCompletionPrize prize, byte[] order) {
            SetResource(prize.Prize);
            // AvatarType indexes into order, and that byte indexes _skinImages. Example:
            // AvatarType 2 with order {1,0,3} gives order[2] = 3, so _skinImages[3] is shown.
            _skinImage.sprite = _skinImages[order[(int)prize.AvatarType]];
        }

        /// <summary>
        /// The first positive value wins, in the order Keys, PremiumCurrency, Energy; Keys uses the
        /// coin sprite. If none is positive, the text and icon keep their previous values.
        /// </summary>
        private void SetResource(BKResource resource) {
            if (resource.Keys > 0) {
                _rewardAmount.text = resource.Keys.ToString();
                _prizeIcon.sprite = _coinSprite;
            } else if (resource.PremiumCurrency > 0) {
                _rewardAmount.text = resource.PremiumCurrency.ToString();
                _prizeIcon.sprite = _gemSprite;
            } else if (resource.Energy > 0) {
                _rewardAmount.text = resource.Energy.ToString();
                _prizeIcon.sprite = _rollSprite;
            }
        }
    }
}
