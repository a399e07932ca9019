/*
 * Applies an appearance change from the injected ChangeAppearanceRequestData to the local models.
 * Execute applies the board theme, then the avatar, then the dice, skipping each whose field is
 * absent, and finally dispatches the player and inventory change signals. The theme step swaps in
 * a local fallback theme when the requested one is unavailable, writes the result to both board
 * and inventory models, and hands the old and new skin to the theme change service.
 */
using BoardKings.Board;
using BoardKings.Inventory;
using BoardKings.Player;
using BoardKings.Player.Signals;
using BoardKings.Themes.Signals;
using BoardKings.TrainSystem;
using BoardKings.Inventory.Signals;
using strange.extensions.command.impl;
using strange.extensions.signal.impl;

namespace BoardKings.Themes.Commands
{
    public class ChangeAppearanceRequestCommand : Command
    {

        [Inject]
        public IBoardModel BoardModel { get; private set; }

        [Inject]
        public IPlayerModel PlayerModel { get; private set; }

        [Inject]
        public IInventoryModel InventoryModel { get; private set; }

        [Inject]
        public ITrainSystemService TrainSystemService { get; private set; }

        [Inject]
        public IThemeAssetsProvider ThemeAssetsProvider { get; private set; }

        [Inject]
        public IThemeChangeService ThemeChangeService { get; private set; }

        [Inject]
        public PlayerDataChangedSignal PlayerDataChangedSignal { get; private set; }

        [Inject]
        public InventoryDataChangedSignal InventoryDataChangedSignal { get; private set; }

        /// <summary>
        /// Each of this payload's three fields is optional and is handled on its own; a null field
        /// leaves that part of the appearance as it was.
        /// </summary>
        [Inject]
        public ChangeAppearanceRequestData ChangeAppearanceDataParams { get; private set; }

        public override void Execute()
        {
            ApplyResponseBoardTheme();
            ApplyResponseAvatar();
            ApplyResponseDice();

            // Both signals dispatch even when no field was set; with an avatar present,
            // PlayerDataChangedSignal fires twice, once inside ApplyResponseAvatar and once here.
            PlayerDataChangedSignal.Dispatch();
            InventoryDataChangedSignal.Dispatch();
        }

        private void ApplyResponseBoardTheme()
        {
            if (!ChangeAppearanceDataParams.CurrentSkinId.HasValue)
            {
                return;
            }

            int responseSkinId = ChangeAppearanceDataParams.CurrentSkinId.Value;

            // Example: requested skin 7 not available locally becomes the provider's fallback id,
            // and that id, not 7, is stored in both models and sent to the theme change.
            if (!ThemeAssetsProvider.IsThemeAvailable(responseSkinId))
            {
                responseSkinId = ThemeAssetsProvider.GetLocalFallbackThemeId();
            }

            // Read before SetSkin so the change data carries the previous skin.
            var fromSkinId = BoardModel.Skin;
            BoardModel.SetSkin(responseSkinId);
            InventoryModel.SelectedThemeId = responseSkinId;

            // Theme change UI is requested only when the player is not on the train.
            var showGui = !TrainSystemService.IsOnTrain;
            // The target skin is read back from BoardModel after SetSkin rather than taken from
            // responseSkinId.
            var themeChangeData = new ThemeChangeData(
                fromSkinId,
                BoardModel.Skin,
                showGui);

            ThemeChangeService.ChangeTheme(themeChangeData);
        }

        private void ApplyResponseAvatar()
        {
            if (ChangeAppearanceDataParams.CurrentAvatar == null)
            {
                return;
            }

            // Avatar id, type and size all come from the same AvatarData, and the inventory
            // selection is set to the same avatar id.
            PlayerModel.AvatarId = ChangeAppearanceDataParams.CurrentAvatar.AvatarId;
            PlayerModel.SetAvatarType(ChangeAppearanceDataParams.CurrentAvatar.AvatarType);
            PlayerModel.SetAvatarSize(ChangeAppearanceDataParams.CurrentAvatar.AvatarSize);

            InventoryModel.SelectedAvatarId = ChangeAppearanceDataParams.CurrentAvatar.AvatarId;

            PlayerDataChangedSignal.Dispatch();
        }

        private void ApplyResponseDice()
        {
            if (!ChangeAppearanceDataParams.CurrentDiceId.HasValue)
            {
                return;
            }

            // Only the selection changes here; listeners learn of it through the
            // InventoryDataChangedSignal dispatched in Execute.
            InventoryModel.SelectedDiceId = ChangeAppearanceDataParams.CurrentDiceId.Value;
        }

    }
}
