/*
 * Draws one leaderboard row, which is either a tier header or a player entry, from a
 * TournamentLeaderboardItemData. SetData keeps the visual bundle and activates only the matching
 * sub-view, and the sub-view's setup reads that bundle. For a tier, it draws the name words, crown
 * colours chosen by tier index and a row of prize icons joined by plus signs. For a player, it
 * draws the rank, name, score and avatar, and for the current player either their balance or the
 * score needed to enter. ResetItem restores the defaults that these setups change, and must run
 * before a pooled row is reused.
 */
using MideRel.Extensions;
using MideRel.UI.DynamicScrollList;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using BoardKings.Utils;
using BoardKings.GUI.Trial.Tournament.Configuration;
using BoardKings.Player.Profile;
using BoardKings.PlayerTrial;
using BoardKings.PlayerTrial.Data;
using BoardKings.Scriptables;
using BoardKings.Player;

namespace BoardKings.GUI.Trial.Tournament
{
    public class TournamentLeaderboardItem : MonoBehaviour, IDynamicListItem
    {
        #region Constants

        /// <summary>
        /// Shown in place of the theme name only when all five prize types are present in the tier.
        /// </summary>
        const string DEFAULT_THEME_NAME = "THEME";
        /// <summary>
        /// Passed as maxLength to the short cash format whenever a tier has more than one prize
        /// entry.
        /// </summary>
        const int FIRST_PRIZES_COUNT = 3;

        #endregion

        #region Parameters

        #region Views

        [SerializeField]
        GameObject _playerView;

        [SerializeField]
        GameObject _tierView;
        #endregion

        #region Player

        [Header("Player data")]
        [SerializeField]
        Text _scoreText;
        [SerializeField]
        Image _scoreIcon;
        [SerializeField]
        Text _playerNameText;
        [SerializeField]
        Text _rankText;
        [SerializeField]
        Image _profileImg;
        [SerializeField]
        Image _bgCurrentPlayerHighlight;
        [SerializeField]
        Image _profilePicStroke;

        /// <summary>
        /// Visible by default; SetPlayerData hides it for the current player when the leaderboard
        /// has at most one entry.
        /// </summary>
        [SerializeField]
        GameObject _balance;

        /// <summary>
        /// Hidden by default; shown only for the current player when the leaderboard has at most
        /// one entry.
        /// </summary>
        [SerializeField]
        GameObject _scoreToEnter;

        [SerializeField]
        Text _scoreToEnterText;

        [SerializeField]
        Text _collectToEnterText1, _collectToEnterText2;

        [SerializeField]
        Image _collectToEnterIcon;

        #endregion

        #region Tier

        [Header("Tier data")]
        [SerializeField]
        Text _gemsCount;

        [SerializeField]
        Text _coinsCount;

        [SerializeField]
        Text _rollsCount;

        [SerializeField]
        Text _themeText;

        /// <summary>
        /// One label per word of the tier name; words beyond the number of labels are not shown.
        /// </summary>
        [SerializeField]
        Text[] _tierNames;

        [SerializeField]
        Text _tierIndex;

        [SerializeField]
        Image _tierCrown;

        [SerializeField]
        GameObject _tierIcon;

        [SerializeField]
        GameObject _prizes;

        [SerializeField]
        Text _noPrizes;

        #region Tier Prize Areas
        [Header("Tier Prize Areas")]
        [SerializeField]
        Image _tierBackgroundImage;

        [SerializeField]
        GameObject _coins;

        [SerializeField]
        GameObject _gems;

        [SerializeField]
        GameObject _rolls;

        [SerializeField]
        GameObject _stickerPack;

        [SerializeField]
        Image _stickerPackImage;

        [SerializeField]
        GameObject _theme;

        /// <summary>
        /// The four plus signs sit between the prize icons, which are ordered coins, gems, rolls,
        /// theme, sticker pack. Each plus is shown only when its left icon and some later icon are
        /// both visible.
        /// </summary>
        [SerializeField]
        Image _plus1;

        [SerializeField]
        Image _plus2;

        [SerializeField]
        Image _plus3;

        [SerializeField]
        Image _plus4;
        #endregion

        #endregion
        #endregion

        #region Fields

        ScriptableTournamentBundle _visualConfiguration;
        /// <summary>
        /// Held only while a player row is showing, so ResetItem can reset it.
        /// </summary>
        IProfilePictureLoader _pictureLoader;

        #endregion

        public RectTransform RectTransform { get; private set; }

        #region Methods

        /// <summary>
        /// The bundle is stored first because SetTierData and SetPlayerData read it. Neither view
        /// is turned off here, so ResetItem must have hidden both. An item type other than Tier or
        /// Player leaves the row empty.
        /// </summary>
        public void SetData(TournamentLeaderboardItemData itemData, IProfilePictureProvider profilePictureProvider, IPlayerTrialService trialService, ScriptableTournamentBundle visualConfiguration)
        {
            _visualConfiguration = visualConfiguration;

            switch (itemData.ItemType)
            {
                case TournamentLeaderboardItemType.Tier:
                    _tierView.SafeSetActive(true);
                    SetTierData(itemData);
                    break;

                case TournamentLeaderboardItemType.Player:
                    _playerView.SafeSetActive(true);
                    SetPlayerData(itemData, profilePictureProvider, trialService);
                    break;
            }
        }

        /// <summary>
        /// Returns the row to its pooled defaults: both views hidden, the balance shown, the
        /// score-to-enter hidden and the rank shown. SetPlayerData only changes these for the
        /// current player, so skipping this would carry one row's state into the next.
        /// </summary>
        public void ResetItem()
        {
            if (_pictureLoader != null)
            {
                // The loader is reset and dropped so that a later reset does not touch it again.
                _pictureLoader.Reset();
                _pictureLoader = null;
            }

            _tierView.SafeSetActive(false);
            _playerView.SafeSetActive(false);

            _scoreToEnter.SafeSetActive(false);
            _balance.SafeSetActive(true);

            ShowRank(true);
        }

        /// <summary>
        /// Does nothing; rows do not react to clicks.
        /// </summary>
        public void OnListItemClick()
        {

        }

        public void ShowRank(bool doShow)
        {
            _rankText.gameObject.SafeSetActive(doShow);
        }

        #endregion

        #region Private Methods

        void SetPlayerData(TournamentLeaderboardItemData itemData, IProfilePictureProvider profilePictureProvider, IPlayerTrialService trialService)
        {
            var playerData = itemData.PlayerData;
            var leaderboardItemConfiguration = _visualConfiguration.LeaderboardItemConfiguration;

            // Every player's rank uses the "other player" colour, including the current player's.
            _rankText.text = playerData.Position.GetCommaCurrency();
            _rankText.color = leaderboardItemConfiguration.OtherPlayerTextColor;

            _playerNameText.text = playerData.Name;
            _playerNameText.color = itemData.IsCurrentPlayer ? leaderboardItemConfiguration.CurrentPlayerTextColor : leaderboardItemConfiguration.OtherPlayerTextColor;
            _scoreText.text = playerData.TournamentScore.GetCommaCurrency();
            _scoreText.color = itemData.IsCurrentPlayer ? leaderboardItemConfiguration.CurrentPlayerTextColor : leaderboardItemConfiguration.OtherPlayerTextColor;
            _scoreIcon.sprite = _visualConfiguration.CollectibleFlatSprite;
            _scoreIcon.color = itemData.IsCurrentPlayer ? leaderboardItemConfiguration.CurrentPlayerTextColor : leaderboardItemConfiguration.OtherPlayerTextColor;

            // The default avatar shows until the loader below calls UpdateSprite with the player's
            // picture.
            _profileImg.sprite = profilePictureProvider.DefaultAvatar;
            _bgCurrentPlayerHighlight.enabled = itemData.IsCurrentPlayer;

            // The row highlight and the picture stroke share one colour: the highlight colour for
            // the current player and the other-player text colour otherwise. The highlight itself
            // is enabled only for the current player.
            _bgCurrentPlayerHighlight.color = _profilePicStroke.color = itemData.IsCurrentPlayer ? leaderboardItemConfiguration.CurrentPlayerHighlightColor : leaderboardItemConfiguration.OtherPlayerTextColor;

            _pictureLoader = profilePictureProvider.GetProfilePictureLoader(playerData);

            _pictureLoader.UpdateSprite = (sprite) => { _profileImg.sprite = sprite; };

            if (itemData.IsCurrentPlayer)
            {
                // True when the service leaderboard has two or more entries. In that case the
                // current player sees their balance and rank. With zero or one entry, the rank and
                // balance are hidden, and the score-to-enter panel shows PlayerConditionScore
                // instead.
                var notEnoughPlayers = !trialService.Leaderboard.IsNullOrEmpty() && trialService.Leaderboard.Count > 1;

                _scoreToEnter.SafeSetActive(!notEnoughPlayers && itemData.IsCurrentPlayer);
                _balance.SafeSetActive(notEnoughPlayers);

                ShowRank(notEnoughPlayers);

                _scoreToEnterText.text = trialService.PlayerConditionScore.GetCommaCurrency();

                _collectToEnterIcon.sprite = _visualConfiguration.CollectibleSprite;
                _collectToEnterText1.color = _collectToEnterText2.color = _scoreToEnterText.color = leaderboardItemConfiguration.CurrentPlayerTextColor;
            }
        }

        void SetTierData(TournamentLeaderboardItemData tierItemData)
        {
            // All labels are cleared first so that a one-word name does not leave a previous row's
            // second word visible.
            for (int i = 0; i < _tierNames.Length; i++)
                _tierNames[i].text = string.Empty;

            var leaderboardItemConfiguration = _visualConfiguration.LeaderboardItemConfiguration;

            // Split with no arguments splits on whitespace. For example, "Gold League" fills label
            // 0 with "GOLD" and label 1 with "LEAGUE".
            var tierNames = tierItemData.TierData.Name.Split();

            // A colour array shorter than the tier index falls back to its last entry. For
            // example, with 3 colours, TierIndex 5 uses element 2. Each colour array must hold at
            // least one entry, since Last throws on an empty sequence. The same rule is used for
            // the text, crown and index colours below.
            bool doesOutlineIndexExist = leaderboardItemConfiguration.TierCrownOutlineColors.Length > tierItemData.TierIndex;
            var tierOutlineColor = doesOutlineIndexExist ? leaderboardItemConfiguration.TierCrownOutlineColors[tierItemData.TierIndex] : leaderboardItemConfiguration.TierCrownOutlineColors.Last();

            bool doesTextColorIndexExist = leaderboardItemConfiguration.TierCrownTextColors.Length > tierItemData.TierIndex;
            var textColor = doesTextColorIndexExist ? leaderboardItemConfiguration.TierCrownTextColors[tierItemData.TierIndex] : leaderboardItemConfiguration.TierCrownTextColors.Last();

            for (var i = 0; i < _tierNames.Length && i < tierNames.Length; i++)
            {
                _tierNames[i].text = tierNames[i].ToUpperInvariant();
                _tierNames[i].color = textColor;
                var tierNameOutline = _tierNames[i].GetComponent<Outline>();
                if (tierNameOutline != null)
                    tierNameOutline.effectColor = tierOutlineColor;
            }

            // All Outline components on the crown get the tier colour, not just the first one.
            var outlines = _tierCrown.GetComponents<Outline>();
            foreach (var outline in outlines)
                outline.effectColor = tierOutlineColor;

            _tierBackgroundImage.color = leaderboardItemConfiguration.TierBackgroundColor;

            bool doesTierColorIndexExist = leaderboardItemConfiguration.TierCrownColors.Length > tierItemData.TierIndex;
            _tierCrown.color = doesTierColorIndexExist ? leaderboardItemConfiguration.TierCrownColors[tierItemData.TierIndex] : leaderboardItemConfiguration.TierCrownColors.Last();

            bool doesIndexTextColorIndexExist = leaderboardItemConfiguration.TierCrownIndexTextColors.Length > tierItemData.TierIndex;
            // TierIndex is zero-based, so tier 0 is shown as "1".
            _tierIndex.text = (tierItemData.TierIndex + 1).GetCommaCurrency();
            _tierIndex.color = doesIndexTextColorIndexExist ? leaderboardItemConfiguration.TierCrownIndexTextColors[tierItemData.TierIndex] : leaderboardItemConfiguration.TierCrownIndexTextColors.Last();

            SetTierPrizes(tierItemData);
        }

        void SetTierPrizes(TournamentLeaderboardItemData tierItemData)
        {
            var prizes = tierItemData.TierData.GiftValuablesAmount;
            // A null or empty gift list shows the "no prizes" message and hides the prize row and
            // the tier icon, then returns before any icon is set.
            var hasValuableGifts = prizes != null && prizes.Count > 0;

            var leaderboardItemConfiguration = _visualConfiguration.LeaderboardItemConfiguration;

            _prizes.SafeSetActive(hasValuableGifts);
            _tierIcon.SafeSetActive(hasValuableGifts);
            
            _noPrizes.color = leaderboardItemConfiguration.PrizeTierTextColor;
            _noPrizes.text = leaderboardItemConfiguration.NoPrizesMessage;

            _noPrizes.gameObject.SafeSetActive(!hasValuableGifts);

            if (!hasValuableGifts)
            {
                return;
            }

            var isTierPrizeCoinsExist = false;
            var isTierPrizeGemsExist = false;
            var isTierPrizeRollsExist = false;
            var isTierPrizeThemesExist = false;
            var isTierPrizeStickerPackExist = false;

            // Only records which prize types appear. Keys are shown as coins, Premium as gems and
            // Energy as rolls.
            foreach (var valuableGift in prizes)
            {
                if (!isTierPrizeCoinsExist)
                    isTierPrizeCoinsExist |= valuableGift.Valuable == GiftingValuablesType.Keys;
                if (!isTierPrizeGemsExist)
                    isTierPrizeGemsExist |= valuableGift.Valuable == GiftingValuablesType.Premium;
                if (!isTierPrizeRollsExist)
                    isTierPrizeRollsExist |= valuableGift.Valuable == GiftingValuablesType.Energy;
                if (!isTierPrizeThemesExist)
                    isTierPrizeThemesExist |= valuableGift.Valuable == GiftingValuablesType.Theme;
                if (!isTierPrizeStickerPackExist)
                    isTierPrizeStickerPackExist |= valuableGift.Valuable == GiftingValuablesType.StickerPack;
            }

            // A sticker pack prize without visual data is treated as absent, so its icon and the
            // plus before it stay hidden.
            isTierPrizeStickerPackExist &= tierItemData.StickerPackVisualData != null;

            _coins.SafeSetActive(isTierPrizeCoinsExist);
            _gems.SafeSetActive(isTierPrizeGemsExist);
            _theme.SafeSetActive(isTierPrizeThemesExist);
            _rolls.SafeSetActive(isTierPrizeRollsExist);
            _stickerPack.SafeSetActive(isTierPrizeStickerPackExist);

            _plus1.color = _plus2.color = _plus3.color = _plus4.color = leaderboardItemConfiguration.PrizeTierTextColor;

            // Example: if only coins and rolls are present, plus1 shows (coins followed by rolls),
            // while plus2, plus3 and plus4 stay hidden, which gives "coins + rolls".
            _plus1.gameObject.SafeSetActive(isTierPrizeCoinsExist && (isTierPrizeGemsExist || isTierPrizeRollsExist || isTierPrizeThemesExist || isTierPrizeStickerPackExist));
            _plus2.gameObject.SafeSetActive(isTierPrizeGemsExist && (isTierPrizeRollsExist || isTierPrizeThemesExist || isTierPrizeStickerPackExist));
            _plus3.gameObject.SafeSetActive(isTierPrizeRollsExist && (isTierPrizeThemesExist || isTierPrizeStickerPackExist));
            _plus4.gameObject.SafeSetActive(isTierPrizeThemesExist && isTierPrizeStickerPackExist);

            // True only when all five prize types are present; in that case the theme label shows
            // DEFAULT_THEME_NAME instead of the theme's name.
            var isThereMoreThanOnePrize = isTierPrizeGemsExist && isTierPrizeCoinsExist && isTierPrizeRollsExist && isTierPrizeThemesExist && isTierPrizeStickerPackExist;
            // Counts gift entries, not distinct types. With exactly one entry, coins use the
            // suffixed number display and gems or rolls use comma formatting; otherwise every
            // amount uses the short cash format capped at FIRST_PRIZES_COUNT.
            var isOnlyOneValuableTypeTotalExists = prizes.Count == 1;

            foreach (var valuableGift in prizes)
            {
                // Amount is cast to long before formatting; if a type appears more than once, the
                // last entry's amount is the one shown.
                var amount = (long)valuableGift.Amount;

                switch (valuableGift.Valuable)
                {
                    case GiftingValuablesType.Keys:
                        if (isTierPrizeCoinsExist)
                        {
                            _coinsCount.text = isOnlyOneValuableTypeTotalExists ? amount.GetShortSuffixedNumberDisplay() : amount.GetShortFormatCash(maxLength: FIRST_PRIZES_COUNT);
                            _coinsCount.color = leaderboardItemConfiguration.PrizeTierTextColor;
                        }
                        break;

                    case GiftingValuablesType.Premium:
                        if (isTierPrizeGemsExist)
                        {
                            _gemsCount.text = isOnlyOneValuableTypeTotalExists ? amount.GetCommaCurrency() : amount.GetShortFormatCash(maxLength: FIRST_PRIZES_COUNT);
                            _gemsCount.color = leaderboardItemConfiguration.PrizeTierTextColor;
                        }
                        break;

                    case GiftingValuablesType.Energy:
                        if (isTierPrizeRollsExist)
                        {
                            _rollsCount.text = isOnlyOneValuableTypeTotalExists ? amount.GetCommaCurrency() : amount.GetShortFormatCash(maxLength: FIRST_PRIZES_COUNT);
                            _rollsCount.color = leaderboardItemConfiguration.PrizeTierTextColor;
                        }
                        break;

                    case GiftingValuablesType.Theme:
                        if (isTierPrizeThemesExist)
                        {
                            _themeText.text = isThereMoreThanOnePrize ? DEFAULT_THEME_NAME : tierItemData.ThemeName;
                            _themeText.color = leaderboardItemConfiguration.PrizeTierTextColor;
                        }
                        break;
                    case GiftingValuablesType.StickerPack:
                        if (isTierPrizeStickerPackExist)
                        {
                            // The sticker pack icon shows the pack's style image; no amount text
                            // is written for it.
                            _stickerPackImage.sprite = tierItemData.StickerPackVisualData.StyleImage;
                        }
                        break;
                }
            }
        }

        #region Mono Behaviour

        void Awake()
        {
            // Cached for the list provider, which hands it to the pool when the row is disposed.
            RectTransform = GetComponent<RectTransform>();
        }

        #endregion

        #endregion
    }
}
