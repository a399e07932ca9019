/*
 * Shows which perks a bundle carries, as hyper power, a combined gift, or separate turbo and RnR
 * icons, and fills the turbo and capacity texts.
 */
using UnityEngine.UI;

namespace BoardKings.GUI.Shop
{
    using BoardKings.Utils;
    using UnityEngine;

    public class ShopPerksBadge : MonoBehaviour
    {
        [SerializeField] private GameObject _hyper;
        [SerializeField] private GameObject _gift;
        [SerializeField] private GameObject _turbo;
        [SerializeField] private GameObject _rockAndRoll;
        [SerializeField] private Text _turboText;
        [SerializeField] private Text _rollsCapacityText;

        private const string PERK_TURBO_FORMAT = "x{0}\nROLLS";
        private const string PERK_RNR_FORMAT = "x{0}\nCAPACITY";

        /// <summary>
        /// Hyper takes precedence over the other icons. With neither turbo nor RnR, nothing more
        /// shows, even when hasMultiplier is set. The gift condition reads (hasRnR &amp;&amp;
        /// hasTurbo) || hasMultiplier: turbo and RnR together, or a multiplier with either one,
        /// show only the gift, while a single perk shows its own icon.
        /// </summary>
        public void Initialize(bool hasHyper, bool hasTurbo = false, bool hasRnR = false, bool hasMultiplier = false)
        {
            _gift.SafeSetActive(false);
            _turbo.SafeSetActive(false);
            _rockAndRoll.SafeSetActive(false);
            _hyper.SafeSetActive(hasHyper);

            if (hasHyper)
            {
                return;
            }

            if (!hasTurbo && !hasRnR)
            {
                return;
            }

            //Gift
            if(hasRnR && hasTurbo || hasMultiplier)
            {
                _gift.SafeSetActive(true);
            }
            else
            {
                if (hasTurbo)
                {
                    _turbo.SafeSetActive(true);
                }

                if (hasRnR)
                {
                    _rockAndRoll.SafeSetActive(true);
                }
            }
        }

        /// <summary>
        /// For example, 2 gives "x2" with "ROLLS" on the next line.
        /// </summary>
        public void SetTurboValue(float turboAmount)
        {
            _turboText.text = string.Format(PERK_TURBO_FORMAT, turboAmount);
        }

       public void SetRnRValue(string rollsCapacity)
        {
            _rollsCapacityText.text = string.Format(PERK_RNR_FORMAT, rollsCapacity);
        }
    }
}
