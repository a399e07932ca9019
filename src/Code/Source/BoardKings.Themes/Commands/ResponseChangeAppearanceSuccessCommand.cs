using BoardKings.Board;
using BoardKings.Inventory;
using BoardKings.Inventory.Signals;
using BoardKings.Player;
using BoardKings.Player.Signals;
using BoardKings.Themes.Communication;
using BoardKings.Themes.Signals;
using strange.extensions.command.impl;
using UnityEngine;

namespace BoardKings.Themes.Commands
{
	public class ResponseChangeAppearanceSuccessCommand : Command
	{

		[Inject]
		public IBoardModel BoardModel { get; private set; }

		[Inject]
		public IPlayerModel PlayerModel { get; private set; }

		[Inject]
		public IInventoryModel InventoryModel { get; private set; }
		
		[Inject]
		public IThemeChangeService ThemeChangeService { get; private set; }

		[Inject]
		public PlayerDataChangedSignal PlayerDataChangedSignal { get; private set; }
		
		[Inject]
		public InventoryDataChangedSignal InventoryDataChangedSignal { get; private set; }
		
		[Inject]
		public ServerResponseChangeAppearance ParamServerResponseChangeAppearance { get; private set; }
		
		public override void Execute()
		{
			ApplyResponseBoardTheme();
			ApplyResponseAvatar();
			ApplyResponseDice();
			
			InventoryDataChangedSignal.Dispatch();
		}

		/// <summary>
		/// Applies the response theme data, updates all the models.
		/// </summary>
		private void ApplyResponseBoardTheme()
		{
			if (ParamServerResponseChangeAppearance.CurrentSkinId == null)
			{
				return;
			}
			
			int skinId = ParamServerResponseChangeAppearance.CurrentSkinId.Value;

			//If its our own board, change it
			if (BoardModel.IsOwnBoard)
			{
				var fromSkinId = BoardModel.Skin;
				BoardModel.SetSkin(skinId);
				ThemeChangeService.ChangeTheme(new ThemeChangeData(fromSkinId, skinId, true));
			}
			//update the selected theme to apply to my own board in the future
			InventoryModel.SelectedThemeId = skinId;
		}
		
		/// <summary>
		/// Applies the response avatar data, updates all the models.
		/// </summary>
		private void ApplyResponseAvatar()
		{
			if (ParamServerResponseChangeAppearance.CurrentAvatar == null)
			{
				return;
			}
			
			PlayerModel.AvatarId = ParamServerResponseChangeAppearance.CurrentAvatar.AvatarId;
			PlayerModel.SetAvatarType(ParamServerResponseChangeAppearance.CurrentAvatar.AvatarType);
			PlayerModel.SetAvatarSize(ParamServerResponseChangeAppearance.CurrentAvatar.AvatarSize);
			InventoryModel.SelectedAvatarId = ParamServerResponseChangeAppearance.CurrentAvatar.AvatarId;
			
			PlayerDataChangedSignal.Dispatch();
		}
		
		/// <summary>
		/// Applies the response dice data, updates all the models.
		/// </summary>
		private void ApplyResponseDice()
		{
			if (ParamServerResponseChangeAppearance.CurrentDiceId == null)
			{
				return;
			}
			
			InventoryModel.SelectedDiceId = ParamServerResponseChangeAppearance.CurrentDiceId.Value;
		}
	}
}
