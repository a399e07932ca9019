/*
 * Holds the player's inventory state and forwards appearance and unlock changes.
 * ApplyPlayerInventoryState builds the InventoryData from server metadata and must run before any
 * member that reads _data, such as SelectedDiceThemeId, the unlock methods and the theme and
 * rarity checks. Appearance changes go to the game server. On success they dispatch
 * ResponseChangeAppearanceSuccessSignal and send an analytics event built by comparing the
 * response with PlayerModel. Unlocks and collected avatars update InventoryData and record the
 * item in InventoryNewCollectedModel so it is flagged as new.
 */
using System.Linq;
using strange.extensions.signal.impl;
using BoardKings.Analytics;
using BoardKings.Board;
using BoardKings.Game.Communication;
using BoardKings.Inventory.Data;
using BoardKings.Inventory.Signals;
using BoardKings.LoginSettings;
using BoardKings.Logs;
using BoardKings.Player;
using BoardKings.Themes;
using BoardKings.Themes.ContentData;
using RSG;
using BoardKings.Themes.Communication;
using BoardKings.Themes.Signals;
using BoardKings.Analytics.Events.Data;
using BoardKings.Analytics.Events;

namespace BoardKings.Inventory
{
	public class InventoryModel : IInventoryModel
	{
		public InventoryModel()
		{
			InventoryDataReadySignal = new Signal();
		}

		[Inject]
		public ILoginSettingsModel LoginSettingsModel { get; private set; }

		[Inject]
		public IBKLoggingService BKLoggingService { get; private set; }

		[Inject]
		public IGameServerMediatorService GameServerMediatorService { get; private set; }

		[Inject]
		public IBKAnalyticsManager BKAnalyticsManager { get; private set; }

		[Inject]
		public IPlayerModel PlayerModel { get; private set; }

		[Inject]
		public IBoardModel BoardModel { get; private set; }

		[Inject]
		public IInventoryNewCollectedModel InventoryNewCollectedModel { get; private set; }

		[Inject]
		public ResponseChangeAppearanceSuccessSignal ResponseChangeAppearanceSuccessSignal { get; private set; }

		[Inject]
		public NextThemeToUnlockScoreChangedSignal NextThemeToUnlockScoreChangedSignal { get; private set; }

		[Inject]
		public IThemeAssetsProvider ThemeAssetsProvider { get; private set; }

		public Signal InventoryDataReadySignal { get; private set; }

		public int SelectedThemeId { get; set; }

		public int SelectedAvatarId { get; set; }

		public int SelectedDiceId { get; set; }

		/// <summary>
		/// Looks up the dice theme for SelectedDiceId in _data, so it throws before inventory data
		/// has been applied.
		/// </summary>
		public int SelectedDiceThemeId => _data.GetDiceTheme(SelectedDiceId).ThemeId;

		private PlayerMetaData _latestMetaData;

		private InventoryData _data;

		private int? _nextThemeToUnlockScore;

		/// <summary>
		/// The setter dispatches the changed signal on every assignment, even when the value is the
		/// same.
		/// </summary>
		public int? NextThemeUnlockScore
		{
			get { return _nextThemeToUnlockScore; }
			set
			{
				_nextThemeToUnlockScore = value;
				NextThemeToUnlockScoreChangedSignal.Dispatch(_nextThemeToUnlockScore);
			}
		}

		/// <summary>
		/// The server reply decides success. The analytic is built before the success signal is
		/// dispatched, so its comparisons read PlayerModel as it stands before any signal listener
		/// runs. A rejected request skips both the signal and the analytics.
		/// </summary>
		public IPromise ChangeAppearence(ChangeAppearanceData changeAppearanceData,
			ChangeAppearanceSourceType changeAppearanceSourceType = ChangeAppearanceSourceType.SettingsPanel)
		{
			return GameServerMediatorService.RequestChangeAppearance(changeAppearanceData.AvatarId, changeAppearanceData.BoardThemeId, changeAppearanceData.DiceId)
				.Then(response =>
				{
					var analytic = CreateChangeAppearenceAnalytic(response, changeAppearanceData, changeAppearanceSourceType);

					ResponseChangeAppearanceSuccessSignal.Dispatch(response, changeAppearanceSourceType);

					if (analytic != null)
					{
						BKAnalyticsManager.SendSessionEvent(analytic);
					}

					return Promise.Resolved();
				});
		}

		/// <summary>
		/// Builds a response locally from the requested ids and dispatches it as a success, with no
		/// server call and no analytics. CurrentAvatar is null when no avatar id was given.
		/// </summary>
		public void ChangeAppearenceNoServer(ChangeAppearanceData changeAppearanceData, ChangeAppearanceSourceType changeAppearanceSourceType)
		{
			ResponseChangeAppearanceSuccessSignal.Dispatch(new ServerResponseChangeAppearance
			{
				CurrentAvatar = changeAppearanceData.AvatarId.HasValue ? _data.GetAvatarById(changeAppearanceData.AvatarId.Value) : null,
				CurrentSkinId = changeAppearanceData.BoardThemeId,
				CurrentDiceId = changeAppearanceData.DiceId
			}, changeAppearanceSourceType);
		}

		/// <summary>
		/// Returns null for cheat-engine and tutorial sources, so those changes send no analytic.
		/// Each avatar field is set only when it differs from the player's current avatar,
		/// otherwise it is null. For example, moving from avatar 5 to avatar 7 of the same type and
		/// size reports id 7 with type and size null. Board theme and dice names are reported
		/// whenever their ids are given.
		/// </summary>
		private BKAnalyticsEventAppearanceChange CreateChangeAppearenceAnalytic(ServerResponseChangeAppearance response, ChangeAppearanceData changeAppearanceData, ChangeAppearanceSourceType changeAppearanceSourceType)
		{
			if (changeAppearanceSourceType != ChangeAppearanceSourceType.CheatEngine
				&& changeAppearanceSourceType != ChangeAppearanceSourceType.Tutorial)
			{
				AvatarType? avatarType = null;
				AvatarSizeType? avatatSize = null;
				int? avatarId = null;
				string avatarName = null;
				string avatarTheme = null;
				IdolRarityType? avatarRarity = null;

				// Avatar fields need both a requested avatar id and an avatar in the response;
				// otherwise all of them stay null.
				if (changeAppearanceData.AvatarId.HasValue && response.CurrentAvatar != null)
				{
					var currentAvatar = response.CurrentAvatar;

					avatarId = IsAvatarIdChanged(currentAvatar.AvatarId) ? currentAvatar.AvatarId : (int?)null;

					if (avatarId.HasValue)
					{
						avatarName = _data.GetAvatarName(avatarId.Value);
					}

					avatarType = IsAvatarTypeChanged((AvatarType)currentAvatar.AvatarType) ? (AvatarType)currentAvatar.AvatarType : (AvatarType?)null;

					AvatarSizeType avatarSize = (AvatarSizeType)currentAvatar.AvatarSize;
					avatatSize = IsAvatarSizeChanged(avatarSize) ? avatarSize : (AvatarSizeType?)null;

					avatarTheme = IsAvatarThemeChanged(currentAvatar.AvatarId) ? _data.GetAvatarTheme(currentAvatar.AvatarId).ThemeName : null;

					avatarRarity = IsAvatarRarityChanged(currentAvatar.AvatarId) ? 
						(IdolRarityType?) _data.GetAvatarById(currentAvatar.AvatarId).Rarity : (IdolRarityType?) null;
				}

				var boardThemeName = changeAppearanceData.BoardThemeId.HasValue ? _data.GetThemeData(changeAppearanceData.BoardThemeId.Value).ThemeName : null;

				var diceName = changeAppearanceData.DiceId.HasValue ? _data.GetDiceName(changeAppearanceData.DiceId.Value) : null;

				return new BKAnalyticsEventAppearanceChange(boardThemeName, diceName, avatarName, avatarType, avatatSize, avatarTheme, avatarRarity, changeAppearanceSourceType);
			}

			return null;
		}

		/// <summary>
		/// These checks compare against PlayerModel, so they only show a change while PlayerModel
		/// still holds the old appearance.
		/// </summary>
		public bool IsAvatarIdChanged(int newAvatarId)
		{
			return !(PlayerModel.AvatarId == newAvatarId);
		}

		public bool IsAvatarTypeChanged(AvatarType newAvatarType)
		{
			return !(PlayerModel.AvatarType == newAvatarType);
		}

		public bool IsAvatarSizeChanged(AvatarSizeType newAvatarSize)
		{
			return !(PlayerModel.AvatarSize == newAvatarSize);
		}

		/// <summary>
		/// Compares by theme or rarity through _data, so both the current and the new avatar id
		/// must be known to the inventory data.
		/// </summary>
		public bool IsAvatarThemeChanged(int newAvatarId)
		{
			var currentThemeId = _data.GetAvatarTheme(PlayerModel.AvatarId).ThemeId;
			var newThemeId = _data.GetAvatarTheme(newAvatarId).ThemeId;
			return !(currentThemeId == newThemeId);
		}

		public bool IsAvatarRarityChanged(int newAvatarId)
		{
			var currentAvatarRarity = _data.GetAvatarById(PlayerModel.AvatarId).Rarity;
			var newAvatarRarity = _data.GetAvatarById(newAvatarId).Rarity;
			return !(currentAvatarRarity == newAvatarRarity);
		}

		/// <summary>
		/// Null metadata returns early and keeps the previous state. Otherwise _data is replaced
		/// whole, and the selected theme comes from ownBoardSkin rather than from the metadata.
		/// Theme assets are initialized before the ready signal, so listeners can already use them.
		/// </summary>
		public void ApplyPlayerInventoryState(PlayerMetaData playerMetaData, ThemeData[] themes, int ownBoardSkin)
		{
			if (playerMetaData == null)
			{
				return;
			}

			_latestMetaData = playerMetaData;

			SelectedDiceId = playerMetaData.CurrentDice;
			SelectedThemeId = ownBoardSkin;
			_data = new InventoryData(
				themes,
				playerMetaData.AvailableAvatars.ToArray(),
				playerMetaData.AvailableBoardSkins.Select(id => id).ToList(),
				playerMetaData.AvailableDice.Select(id => id).ToArray()
			);

			ThemeAssetsProvider.Initialize(themes);

			InventoryDataReadySignal.Dispatch();
		}

		public void UnlockDice(int diceId)
		{
			_data.UnlockDice(diceId);
			InventoryNewCollectedModel.AddNewDice(diceId);
		}

		/// <summary>
		/// With a server request, the given id is not unlocked directly. Instead, every board skin
		/// in the returned metadata that is not yet unlocked locally is unlocked and counted as one
		/// new theme, so a reply that adds two skins raises the new count by two. Without a server
		/// request, the id is unlocked locally and the promise resolves at once.
		/// </summary>
		public IPromise UnlockTheme(int themeId, bool sendServerRequest = false)
		{
			if (sendServerRequest)
			{
				return GameServerMediatorService.RequestUnlockTheme(themeId)
					.Then(response =>
					{
						PlayerMetaData metaData = response.MetaData;
						var themesToUnlock = metaData.AvailableBoardSkins
							.Where(availableBoardSkin => !_data.UnlockedThemeIds.Contains(availableBoardSkin))
							.ToList();
						
						foreach (var id in themesToUnlock)
						{
							_data.UnlockTheme(id);
							InventoryNewCollectedModel.NewThemeAdded();
						}

						return Promise.Resolved();
					});
			}

			_data.UnlockTheme(themeId);
			InventoryNewCollectedModel.NewThemeAdded();
			return Promise.Resolved();
		}

		public IInventoryData InventoryData => _data;
		/// <summary>
		/// Updates the avatar entry in _data and flags it as new; each call adds another new entry.
		/// </summary>
		public void CollectAvatar(AvatarData avatarData)
		{
			_data.UpdateAvatar(avatarData);
			InventoryNewCollectedModel.AddNewAvatar(avatarData.AvatarId);
		}

		/// <summary>
		/// Reports the avatar PlayerModel currently holds, sending its name, type, size, theme and
		/// rarity as set actions in a single people update.
		/// </summary>
		public void RegisterAvatarDataToPeopleUpdate(int avatarId)
		{
			BKAnalyticsComplexPeopleUpdateEvent analytic = new BKAnalyticsComplexPeopleUpdateEvent();

			AvatarData data = InventoryData.GetAvatarById(PlayerModel.AvatarId);

			analytic.RegisterPersonData(PersonProperty.AvatarID, InventoryData.GetAvatarName(data.AvatarId), MixPanelPeopleActionType.set);
			analytic.RegisterPersonData(PersonProperty.AvatarType, ((AvatarType) data.AvatarType).ToString(), MixPanelPeopleActionType.set);
			analytic.RegisterPersonData(PersonProperty.AvatarSize, data.AvatarSize, MixPanelPeopleActionType.set);
			analytic.RegisterPersonData(PersonProperty.AvatarTheme, InventoryData.GetAvatarTheme(data.AvatarId).ThemeName, MixPanelPeopleActionType.set);
			analytic.RegisterPersonData(PersonProperty.AvatarRarity, data.Rarity.ToString(), MixPanelPeopleActionType.set);

			BKAnalyticsManager.SendPeopleUpdate(analytic);
		}
	}
}
