/*
 * Fills one row of a tournament leaderboard scroll list. A row is either a player row (rank, name,
 * score and avatar) or a tier header (tier name, crown, index and prize summary), chosen by the
 * item type. SetData first stores the visual bundle, then turns on the matching view and fills it.
 * Both fill paths read their colors from that bundle, so it must be assigned before them. Reset
 * hides both views and restores the panels that the current-player branch may toggle, so a row
 * that is filled again starts from the same state.
 */
using System.Collections.Generic;
using System.Linq;
using BoardKings.Player.Profile;
using BoardKings.PlayerTrial.Data;
using BoardKings.Tournament.Data;
using BoardKings.Utils;
using MideRel.Extensions;
using MideRel.UI.DynamicScrollList;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.Tournament
{
    public class TournamentLeaderboardItem : MonoBehaviour, IDynamicListItem
    {
        #region Declarations

        /// <summary>
        /// Cached in Awake, so it stays null until Awake has run.
        /// </summary>
        public RectTransform RectTransform { get; private set; }

        /// <summary>
        /// Shown as the theme prize label instead of the item's ThemeName when a tier awards all
        /// four prize kinds.
        /// </summary>
        private const string DEFAULT_THEME_NAME = "THEME";
        private const int FIRST_PRIZES_COUNT = 3;
        
        [SerializeField]
        private GameObject _playerView;
        [SerializeField]
        private GameObject _tierView;

        [Header("Player data")]
        [SerializeField]
        private Text _scoreText;
        [SerializeField]
        private Image _scoreIcon;
        [SerializeField]
        private Text _playerNameText;
        [SerializeField]
        private Text _rankText;
        [SerializeField]
        private Image _profileImg;
        [SerializeField]
        private Image _bgCurrentPlayerHighlight;
        [SerializeField]
        private Image _profilePicStroke;
        [SerializeField]
        private GameObject _balance;
        
        [SerializeField]
        private GameObject _scoreToEnter;
        [SerializeField]
        private Text _scoreToEnterText;
        [SerializeField]
        private Text _collectToEnterText1;
        [SerializeField]
        private Text _collectToEnterText2;
        [SerializeField]
        private Image _collectToEnterIcon;

        [Header("Tier data")]
        [SerializeField]
        private Text _gemsCount;
        [SerializeField]
        private Text _coinsCount;
        [SerializeField]
        private Text _rollsCount;
        [SerializeField]
        private Text _themeText;

        [SerializeField]
        private Text[] _tierNames;
        [SerializeField]
        private Text _tierIndex;
        [SerializeField]
        private Image _tierCrown;
        [SerializeField]
        private GameObject _tierIcon;
        [SerializeField]
        private GameObject _prizes;
        [SerializeField]
        private Text _noPrizes;

        [Header("Tier Prize Areas")]
        [SerializeField]
        private Image _tierBackgroundImage;
        [SerializeField]
        private GameObject _coins;
        [SerializeField]
        private GameObject _gems;
        [SerializeField]
        private GameObject _rolls;
        [SerializeField]
        private GameObject _theme;

        /// <summary>
        /// Separators between prize areas: _plus1 follows coins, _plus2 follows gems, _plus3
        /// follows rolls, and the theme area comes last.
        /// </summary>
        [SerializeField]
        private Image _plus1;
        [SerializeField]
        private Image _plus2;
        [SerializeField]
        private Image _plus3;

        /// <summary>
        /// Assigned on every SetData call and read by both fill paths; it is null until SetData has
        /// run.
        /// </summary>
        private Scriptables.ScriptableTournamentBundle _visualConfiguration;
        #endregion

        #region Functionality

        /// <summary>
        /// Only activates one view and never hides the other, so callers rely on Reset having
        /// hidden both first. An item type other than Tier or Player leaves the row unchanged apart
        /// from the stored bundle.
        /// </summary>
        public void SetData(TournamentLeaderboardItemData itemData, IProfilePictureProvider profilePictureProvider, TournamentService tournamentService, Scriptables.ScriptableTournamentBundle visualConfiguration)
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
                    SetPlayerData(itemData, profilePictureProvider, tournamentService);
                    break;
            }
        }

        /// <summary>
        /// Hides both views and the score-to-enter panel, and shows the balance and rank again.
        /// These are the defaults that SetPlayerData assumes for rows that are not the current
        /// player.
        /// </summary>
        public void Reset()
        {
            _tierView.SafeSetActive(false);
            _playerView.SafeSetActive(false);
            _scoreToEnter.SafeSetActive(false);
            _balance.SafeSetActive(true);
            _rankText.gameObject.SafeSetActive(true);
        }

        /// <summary>
        /// Clicking a row has no effect.
        /// </summary>
        public void OnListItemClick()
        {
        }

        #endregion

        #region Player Data
        private void SetPlayerData(TournamentLeaderboardItemData itemData, IProfilePictureProvider profilePictureProvider, TournamentService tournamentService)
        {
            Player.LeaderboardPlayer playerData = itemData.PlayerData;
            Configuration.TournamentUILeaderboardListItemConfiguration config = _visualConfiguration.LeaderboardItemConfiguration;

            // The rank uses OtherPlayerTextColor even on the current player's row, while name,
            // score and score icon switch color for that row.
            _rankText.text = playerData.Position.GetCommaCurrency();
            _rankText.color = config.OtherPlayerTextColor;
            
            _playerNameText.text = playerData.Name;
            _playerNameText.color = itemData.IsCurrentPlayer ? config.CurrentPlayerTextColor : config.OtherPlayerTextColor;
            
            _scoreText.text = playerData.TournamentScore.GetCommaCurrency();
            _scoreText.color = itemData.IsCurrentPlayer ? config.CurrentPlayerTextColor : config.OtherPlayerTextColor;

            _scoreIcon.sprite = _visualConfiguration.CollectibleFlatSprite;
            _scoreIcon.color = itemData.IsCurrentPlayer ? config.CurrentPlayerTextColor : config.OtherPlayerTextColor;

            // The default avatar is shown first. The loader's UpdateSprite callback replaces it
            // whenever the loader supplies the player's picture.
            _profileImg.sprite = profilePictureProvider.DefaultAvatar;

            _bgCurrentPlayerHighlight.enabled = itemData.IsCurrentPlayer;

            // Highlight and avatar stroke share one color. On other players' rows the highlight is
            // disabled, so only the stroke shows OtherPlayerTextColor.
            var colorToSet = itemData.IsCurrentPlayer ? config.CurrentPlayerHighlightColor : config.OtherPlayerTextColor;
            _bgCurrentPlayerHighlight.color = colorToSet;
            _profilePicStroke.color = colorToSet;

            IProfilePictureLoader loader = profilePictureProvider.GetProfilePictureLoader(playerData);
            loader.UpdateSprite = (sprite) => { _profileImg.sprite = sprite; };

            // Only the current player's row changes the visibility of the score-to-enter panel,
            // the balance and the rank. Other rows keep what Reset set.
            if (itemData.IsCurrentPlayer)
            {
                // True only when the leaderboard holds at least two entries. Example: Count 1
                // (only this player) gives false, so the score-to-enter panel is shown and the
                // balance and rank are hidden. Count 5 gives the reverse.
                bool sizeGreaterOne = !tournamentService.Leaderboard.IsNullOrEmpty() && tournamentService.Leaderboard.Count > 1;

                _scoreToEnter.SafeSetActive(!sizeGreaterOne && itemData.IsCurrentPlayer);
                _balance.SafeSetActive(sizeGreaterOne);
                _rankText.gameObject.SafeSetActive(sizeGreaterOne);

                // The entry threshold and icon are filled even when the panel ends up hidden.
                _scoreToEnterText.text = tournamentService.PlayerConditionScore.GetCommaCurrency();
                _collectToEnterIcon.sprite = _visualConfiguration.CollectibleSprite;
                _scoreToEnterText.color = _collectToEnterText2.color = _collectToEnterText1.color = config.CurrentPlayerTextColor;
            }
        }
        #endregion

        #region Tier Data

        private void SetTierData(TournamentLeaderboardItemData tierItemData)
        {
            // Clears every name label first, so a longer name from an earlier tier leaves no words
            // behind when this name has fewer words.
            foreach (Text tierName in _tierNames)
            {
                tierName.text = string.Empty;
            }
            
            var colorConfig = _visualConfiguration.LeaderboardItemConfiguration;
            
            // Split() with no arguments splits on whitespace. For example, "Gold League" fills two
            // labels, "GOLD" and "LEAGUE", one word each. Words beyond the number of labels are
            // dropped.
            string[] names = tierItemData.TierData.Name.Split();
            // Each color array is indexed by TierIndex when it is long enough, otherwise its last
            // entry is used. Example: three colors and TierIndex 5 give index 2. Last() throws on
            // an empty array, so every color array needs at least one entry.
            bool hasDedicatedOutlineColor = colorConfig.TierCrownOutlineColors.Length > tierItemData.TierIndex;
            Color outlineColor = hasDedicatedOutlineColor ? colorConfig.TierCrownOutlineColors[tierItemData.TierIndex] : colorConfig.TierCrownOutlineColors.Last();
            bool hasDedicatedTextColor = colorConfig.TierCrownTextColors.Length > tierItemData.TierIndex;
            Color textColor = hasDedicatedTextColor ? colorConfig.TierCrownTextColors[tierItemData.TierIndex] : colorConfig.TierCrownTextColors.Last();
            for (int i = 0; i < _tierNames.Length && i < names.Length; i++)
            {
                _tierNames[i].text = names[i].ToUpperInvariant();
                _tierNames[i].color = textColor;
                var outline = _tierNames[i].GetComponent<Outline>();
                if (outline != null)
                {
                    outline.effectColor = outlineColor;
                }
            }
            
            // Every Outline on the crown gets the tier's outline color, not only the first one.
            var outlines = _tierCrown.GetComponents<Outline>();
            foreach (var outline in outlines)
            {
                outline.effectColor = outlineColor;
            }

            _tierBackgroundImage.color = colorConfig.TierBackgroundColor;
            bool hasDedicatedCrownColor = colorConfig.TierCrownColors.Length > tierItemData.TierIndex;
            _tierCrown.color = hasDedicatedCrownColor ? colorConfig.TierCrownColors[tierItemData.TierIndex] : colorConfig.TierCrownColors.Last();

            bool hasDedicatedTierTextColor = colorConfig.TierCrownIndexTextColors.Length > tierItemData.TierIndex;
            // TierIndex is zero-based, so tier 0 is displayed as "1".
            _tierIndex.text = (tierItemData.TierIndex + 1).GetCommaCurrency();
            _tierIndex.color = hasDedicatedTierTextColor ? colorConfig.TierCrownIndexTextColors[tierItemData.TierIndex] : colorConfig.TierCrownIndexTextColors.Last();

            SetTierPrizes(tierItemData);
        }

        private void SetTierPrizes(TournamentLeaderboardItemData tierItemData)
        {
            List<ValuableGift<GiftingValuablesType>> prizes = tierItemData.TierData.GiftValuablesAmount;

            // False both for a null list and for an empty one.
            bool hasPrizes = prizes?.Count > 0;

            Configuration.TournamentUILeaderboardListItemConfiguration colorConfig = _visualConfiguration.LeaderboardItemConfiguration;

            _prizes.SafeSetActive(hasPrizes);
            _tierIcon.SafeSetActive(hasPrizes);
            _noPrizes.color = colorConfig.PrizeTierTextColor;
            _noPrizes.text = colorConfig.NoPrizesMessage;
            
            // With no prizes, only the configured message is shown. The method returns before
            // touching the prize areas, which then keep their previous state but are hidden along
            // with _prizes.
            _noPrizes.gameObject.SafeSetActive(!hasPrizes);

            if (!hasPrizes)
            {
                return;
            }

            // Keys fill the coins area, Premium the gems area and Energy the rolls area.
            var hasCoins = prizes.Any(gift => gift.Valuable == GiftingValuablesType.Keys);
            var hasGems = prizes.Any(gift => gift.Valuable == GiftingValuablesType.Premium);
            var hasRolls = prizes.Any(gift => gift.Valuable == GiftingValuablesType.Energy);
            var hasTheme = prizes.Any(gift => gift.Valuable == GiftingValuablesType.Theme);

            _coins.SafeSetActive(hasCoins);
            _gems.SafeSetActive(hasGems);
            _theme.SafeSetActive(hasTheme);
            _rolls.SafeSetActive(hasRolls);

            _plus3.color = _plus2.color = _plus1.color = colorConfig.PrizeTierTextColor;
            // A plus is shown after an area only when that area and some later area are both
            // visible. Example: coins and theme turn on _plus1 alone; gems and rolls turn on
            // _plus2 alone.
            _plus1.gameObject.SafeSetActive(hasCoins && (hasGems || hasRolls || hasTheme));
            _plus2.gameObject.SafeSetActive(hasGems && (hasRolls || hasTheme));
            _plus3.gameObject.SafeSetActive(hasRolls && hasTheme);

            bool allPrizesUsed = hasGems && hasCoins && hasRolls && hasTheme;
            // True when the tier has exactly one prize entry. Its amounts are then shown with
            // suffix or comma formatting instead of the short cash format.
            var lastTier = prizes.Count == 1;
            foreach (var prize in prizes)
            {
                // Amount is cast to long for the number formatters.
                var value = (long)prize.Amount;
                switch (prize.Valuable)
                {
                    case GiftingValuablesType.Keys:
                        // Keys use suffixed formatting in the single-prize case, while gems and
                        // rolls use comma formatting.
                        _coinsCount.text = lastTier ? value.GetShortSuffixedNumberDisplay() : value.GetShortFormatCash();
                        _coinsCount.color = colorConfig.PrizeTierTextColor;
                        break;
                    case GiftingValuablesType.Premium:
                        _gemsCount.text = lastTier ? value.GetCommaCurrency() : value.GetShortFormatCash();
                        _gemsCount.color = colorConfig.PrizeTierTextColor;
                        break;
                    case GiftingValuablesType.Energy:
                        _rollsCount.text = lastTier ? value.GetCommaCurrency() : value.GetShortFormatCash();
                        _rollsCount.color = colorConfig.PrizeTierTextColor;
                        break;
                    case GiftingValuablesType.Theme:
                        // With all four prize kinds present, the fixed DEFAULT_THEME_NAME replaces
                        // the item's ThemeName.
                        _themeText.text = allPrizesUsed ? DEFAULT_THEME_NAME : tierItemData.ThemeName;
                        _themeText.color = colorConfig.PrizeTierTextColor;
                        break;
                }
            }
        }
        #endregion

        #region Unity Methods

        private void Awake() => RectTransform = GetComponent<RectTransform>();

        #endregion
    }
}
