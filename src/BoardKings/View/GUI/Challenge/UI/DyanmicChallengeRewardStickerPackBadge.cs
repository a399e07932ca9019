/*
 * Sticker-pack badge that splits its rarity stars over two rows when there are too many for one.
 * Up to _maxStarsInFullLine stars fill a single row. Above that, the first row shows at most
 * _maxStarsInPartialLine stars and the rest go to the second row.
 */
using BoardKings.GUI.Shop;
using BoardKings.Utils;
using UnityEngine;

namespace BoardKings.GUI.Challenge
{
    public class DyanmicChallengeRewardStickerPackBadge : ShopStickerPackBadge
    {
        [SerializeField]
        private int _maxStarsInFullLine;
        [SerializeField]
        private int _maxStarsInPartialLine;
        [SerializeField]
        private GameObject _secondLine;
        [SerializeField]
        private GameObject[] _secondLinePackStars;

        protected override void SetupStars(int numberOfStars)
        {
            var hasSecondLine = numberOfStars > _maxStarsInFullLine;
            GameObjectUtils.SafeSetActive(_secondLine, hasSecondLine);

            if (!hasSecondLine)
            {
                OneLineSetup(numberOfStars);
            }
            else
            {
                TwoLinesSetup(numberOfStars);
            }
        }

        private void OneLineSetup(int numberOfStars)
        {
            for (var i = 0; i < _packStars.Length; i++)
            {
                var star = _packStars[i];
                // Star i is shown when i + 1 <= numberOfStars, so 3 stars show the first three; a
                // count above the array length shows every star.
                GameObjectUtils.SafeSetActive(star, i + 1 <= numberOfStars);
            }
        }

        private void TwoLinesSetup(int numberOfStars)
        {
            for (var i = 0; i < _packStars.Length; i++)
            {
                var star = _packStars[i];
                var amount = i + 1;
                GameObjectUtils.SafeSetActive(star, amount <= numberOfStars && amount <= _maxStarsInPartialLine);
            }

            // For example, a partial line of 3 and 7 stars give 3 stars on the first row and 4 on
            // the second; second-row stars beyond its array are not shown.
            var secondLineAmount = numberOfStars - _maxStarsInPartialLine;
            for (var i = 0; i < _secondLinePackStars.Length; i++)
            {
                var star = _secondLinePackStars[i];
                GameObjectUtils.SafeSetActive(star, i + 1 <= secondLineAmount);
            }
        }
    }
}
