/*
 * Lays out the reward items of a challenge result in a row. ShowRewards decides which reward kinds
 * the prize holds and in what order, then passes that count to the base layout's Setup.
 * InitializeItem fills the item for each slot. The items for keys, gems and energy are also kept,
 * so the prize popup can read their icon positions.
 */
using System.Collections.Generic;
using BoardKings.Economy;
using BoardKings.GUI.ResourceChangeIndicator;
using BoardKings.PlayerTrial.Data;
using BoardKings.Utils;
using BoardKings.Utils.GUI;
using UnityEngine;

namespace BoardKings.GUI.Challenge
{
    public class DynamicChallengeResultRewardsLayout : AdvancedHorizontalLayout<ChallengeResourceRewardText>
    {
        private ChallengeResourceRewardText _rollsReward;
        private ChallengeResourceRewardText _gemsReward;
        private ChallengeResourceRewardText _coinsReward;
        private TrialPrize _prize;
        /// <summary>
        /// One slot per possible kind, four at most; ShowRewards writes only the first count
        /// entries.
        /// </summary>
        private readonly ResourceType[] _resources = new ResourceType[4];
        private Vector2 _maxRewardSize;
        private Dictionary<ResourceType, BKResourcePart> _resourcesMap;

        public ChallengeResourceRewardText CoinsReward
        {
            get
            {
                return _coinsReward;
            }
        }

        public ChallengeResourceRewardText GemsReward
        {
            get
            {
                return _gemsReward;
            }
        }

        public ChallengeResourceRewardText RollsReward
        {
            get
            {
                return _rollsReward;
            }
        }

        private bool _isSingleReward;

        public void ShowRewards(TrialPrize prize)
        {
            // The base layout's row width and height cap the size of every item.
            _maxRewardSize = new Vector2(_rowMaxWidth, _rowHeight);
            _prize = prize;
            _resourcesMap = prize.Resource.ToPartsMap();

            bool rollsEnabled = prize.Resource.Energy > 0;
            bool gemsEnabled = prize.Resource.PremiumCurrency > 0;
            bool keysEnabled = prize.Resource.Keys > 0;

            // Order is sticker pack, energy, gems, keys, skipping absent kinds; for example Energy
            // 50 and Keys 10 with no stickers gives [Energy, Keys] and a count of 2.
            int index = 0;
            // A sticker pack needs both its data and HasRealStickers.
            if (_prize.StickerPackData != null && _prize.HasRealStickers)
            {
                _resources[index++] = ResourceType.StickerPack;
            }
            if (rollsEnabled)
            {
                _resources[index++] = ResourceType.Energy;
            }
            if (gemsEnabled)
            {
                _resources[index++] = ResourceType.Gems;
            }
            if (keysEnabled)
            {
                _resources[index++] = ResourceType.Keys;
            }

            // A lone reward is drawn Big and several are drawn Medium; sticker items never receive
            // a size.
            _isSingleReward = index == 1;

            Setup(index);
        }

        protected override void InitializeItem(ChallengeResourceRewardText itemInstance, int index)
        {
            ChallengeResourceRewardText.ResourceRewardVisualSize size = _isSingleReward ? ChallengeResourceRewardText.ResourceRewardVisualSize.Big : ChallengeResourceRewardText.ResourceRewardVisualSize.Medium;

            ResourceType rewardType = _resources[index];

            if (rewardType == ResourceType.StickerPack)
            {
                itemInstance.SetupSticker(_prize.StickerPackData, _maxRewardSize);
                return;
            }

            // The amount comes from the parts map built in ShowRewards, looked up by this slot's
            // type.
            string amount = StringFormattingUtils.GetCommaShortFormatCash(_resourcesMap[rewardType].Amount, 9999, 3);
            itemInstance.SetupResource(amount, rewardType, size, _maxRewardSize);

            // The keys item is stored in _coinsReward, so it is the one behind CoinsIconPosition.
            switch (rewardType)
            {
                case ResourceType.Keys:
                    _coinsReward = itemInstance;
                    break;
                case ResourceType.Gems:
                    _gemsReward = itemInstance;
                    break;
                case ResourceType.Energy:
                    _rollsReward = itemInstance;
                    break;
            }
        }
    }
}
