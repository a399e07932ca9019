/*
 * Renders a trial result: a win or loss header, the player's avatar, name and score, and a prize
 * row of coin, roll, gem, theme and sticker-pack areas joined by plus signs. OnInitialize colors
 * all of these once from a tournament bundle, while SetPlayerInfo, SetScore and the overridden
 * setup hooks fill in the content for each result. Prize areas appear only for non-zero amounts.
 * Each plus sign reads which areas were just activated, so the area toggles must run before the
 * plus toggles.
 */
using BoardKings.Player;
using BoardKings.Player.Profile;
using BoardKings.PlayerTrial.Data;
using BoardKings.Scriptables;
using BoardKings.Utils;
using BoardKings.Utils.GUI;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.Trial
{
	public class SimpleTrialPrizeViewProxy : BaseTrialPrizeViewProxy
	{
		private const string YOU_WIN_HEADER = "You won";
		private const string YOU_LOSE_HEADER = "Sorry...";

		[Header("Final Score")]
		[SerializeField] protected Text _balanceLabel;

		[Header("Result Label")]
		[SerializeField] private Text _resultLabel;
		[SerializeField] private Image _resultLabelBackgroundImage;

		[Header("Player Profile")]
		[SerializeField] private Image _playerImage;
		[SerializeField] private Image _playerParticleBackgroundImage;
		[SerializeField] private Image _playerStrokeImage;
		[SerializeField] private Text _playerNameLabel;
		[SerializeField] private Image _playerBalanceCollectibleImage;

		[Header("Tier data")]
		[SerializeField] protected Text _gemsLabel;
		[SerializeField] protected Text _coinsLabel;
		[SerializeField] protected Text _rollsLabel;
		[SerializeField] protected Text _themeLabel;

		[Header("Tier Prize Areas")]
		[SerializeField] protected GameObject _coins;
		[SerializeField] protected GameObject _gems;
		[SerializeField] protected GameObject _theme;
		[SerializeField] protected GameObject _rolls;
		[SerializeField] protected Image _plus1;
		[SerializeField] protected Image _plus2;
		[SerializeField] protected Image _plus3;
		[SerializeField] protected Image _plus4;
		[SerializeField] protected Image _prizeBackground;

		[Header("Sticker Pack Data")]
		[SerializeField] protected GameObject _stickerPack;
		[SerializeField] protected Image _stickerPackImage;

		public override Vector3 CoinsIconPosition
		{
			// Returns VECTOR_ZERO instead of throwing when the coins area isn't assigned in the
			// inspector; the other three position properties follow the same rule.
			get { return _coins != null ? _coins.transform.position : VECTOR_ZERO; }
		}

		public override Vector3 GemsIconPosition
		{
			get { return _gems != null ? _gems.transform.position : VECTOR_ZERO; }
		}

		public override Vector3 ThemeIconPosition
		{
			get { return _theme != null ? _theme.transform.position : VECTOR_ZERO; }
		}

		public override Vector3 RollsIconPosition
		{
			get { return _rolls != null ? _rolls.transform.position : VECTOR_ZERO; }
		}

		#region Setup methods

		public void SetPlayerInfo(IProfilePictureProvider profilePictureProvider, BasePlayer player)
		{
			// The default avatar is shown right away. The loader's UpdateSprite callback is then
			// pointed at SetPlayerImage, so the loader can swap in another sprite later.
			SetPlayerImage(profilePictureProvider.DefaultAvatar);
			_playerNameLabel.text = player.FirstName;
			IProfilePictureLoader ppLoader = profilePictureProvider.GetProfilePictureLoader(player);
			ppLoader.UpdateSprite = SetPlayerImage;
		}

		public void SetScore(long score)
		{
			_balanceLabel.text = StringFormattingUtils.GetCommaCurrency(score);
		}

		protected override void OnInitialize(ScriptableTournamentBundle visualConfiguration)
		{
			// Chained assignment gives all four prize labels and all four plus signs the same
			// PrizeTextColor.
			_themeLabel.color = _rollsLabel.color = _coinsLabel.color = _gemsLabel.color = visualConfiguration.PrizeTextColor;
			_plus1.color = _plus2.color = _plus3.color = _plus4.color = visualConfiguration.PrizeTextColor;
			_prizeBackground.color = visualConfiguration.PrizeBackgroundColor;

			_playerParticleBackgroundImage.sprite = visualConfiguration.WinnerBackgroundSprite;
			_playerStrokeImage.color = visualConfiguration.WinnerOutlineColor;

			_playerNameLabel.color = visualConfiguration.WinnerNameColor;
			_playerBalanceCollectibleImage.sprite = visualConfiguration.CollectibleFlatSprite;
			// The collectible icon beside the balance takes the winner name color, matching the
			// name and balance labels.
			_playerBalanceCollectibleImage.color = visualConfiguration.WinnerNameColor;

			_resultLabel.color = visualConfiguration.WinnerResultTextColor;
			_resultLabelBackgroundImage.color = visualConfiguration.WinnerResultBackgroundColor;
			_balanceLabel.color = visualConfiguration.WinnerNameColor;
		}

		protected override void SetUpResultText(bool won, int position)
		{
			// Position is ignored here; only the win flag picks between the two headers.
			_resultLabel.text = won ? YOU_WIN_HEADER : YOU_LOSE_HEADER;
		}

		protected override void SetUpPrizeResources(TrialPrize prize)
		{
			// prize must be non-null here. Keys feed the coins label, Energy the rolls label and
			// PremiumCurrency the gems label.
			_coinsLabel.text = StringFormattingUtils.GetCommaShortFormatCash(prize.Resource.Keys, 9999, 3);
			_rollsLabel.text = StringFormattingUtils.GetCommaShortFormatCash(prize.Resource.Energy, 9999, 3);
			_gemsLabel.text = StringFormattingUtils.GetCommaShortFormatCash(prize.Resource.PremiumCurrency, 9999, 3);

			_coins.SafeSetActive(prize.Resource.Keys > 0);
			_rolls.SafeSetActive(prize.Resource.Energy > 0);
			_gems.SafeSetActive(prize.Resource.PremiumCurrency > 0);
			_theme.SafeSetActive(prize.ThemeId != null);
			_stickerPack.SafeSetActive(prize.HasRealStickers && prize.StickerPackData != null && prize.StickerPackData.StyleImage != null);

			// Each plus sign appears only when its own area is visible and at least one area
			// before it is. Example: with coins and gems shown and rolls, theme and stickers
			// hidden, plus1 is off (rolls hidden), plus2 is on, and plus3 and plus4 are off, so
			// the row reads coins + gems.
			_plus1.gameObject.SafeSetActive(_coins.activeSelf && _rolls.activeSelf);
			_plus2.gameObject.SafeSetActive((_coins.activeSelf || _rolls.activeSelf) && _gems.activeSelf);
			_plus3.gameObject.SafeSetActive((_coins.activeSelf || _rolls.activeSelf || _gems.activeSelf) && _theme.activeSelf);

			_plus4.gameObject.SafeSetActive((_coins.activeSelf || _rolls.activeSelf || _gems.activeSelf || _theme.activeSelf) && _stickerPack.activeSelf);

			// The sprite is assigned only when the sticker area was activated above, and that
			// check already ruled out a null StickerPackData or StyleImage.
			if (_stickerPack.activeSelf)
			{
				_stickerPackImage.sprite = prize.StickerPackData.StyleImage;
			}
		}

		#endregion Setup methods

		private void SetPlayerImage(Sprite sprite)
		{
			_playerImage.sprite = sprite;
		}
	}
}
