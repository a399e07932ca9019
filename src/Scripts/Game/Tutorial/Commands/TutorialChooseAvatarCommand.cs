/*
 * Runs the avatar choice step. It shows the choice panel and waits on the returned promise. It
 * then stores and saves the picked id in the tutorial data and asks the inventory to change
 * appearance. It releases only when the appearance-change success signal arrives. The main player
 * is shown at the end on both the normal and the skip path, and skipping reapplies a previously
 * saved avatar if one exists.
 */
using BoardKings.Analytics.Events;
using BoardKings.Game.DisplayManager;
using BoardKings.GUI.ChooseAvatarPanel;
using BoardKings.Inventory;
using BoardKings.Player;
using BoardKings.Themes;
using BoardKings.Themes.Communication;
using BoardKings.Themes.Signals;

namespace BoardKings.Tutorial.Commands
{
    public class TutorialChooseAvatarCommand : BaseTutorialCommand, IDisplayBorrower
    {
        [Inject]
        public IDisplayManager DisplayManager { get; private set; }

        [Inject]
        public IInventoryModel InventoryModel { get; private set; }

        [Inject]
        public ResponseChangeAppearanceSuccessSignal ResponseChangeAppearanceSuccessSignal { get; private set; }

        protected override void InternalExecute()
        {
            Retain();
            IChooseAvatarPanelDisplayer chooseAvatarPanelDisplayer = DisplayManager.BorrowDisplayer<IChooseAvatarPanelDisplayer>(this);
            var avatarPromise = chooseAvatarPanelDisplayer.DisplayChoice();
            // The displayer is handed back as soon as the promise is obtained; the selection
            // itself is picked up later through avatarPromise.
            DisplayManager.ReturnDisplayer<IChooseAvatarPanelDisplayer>(chooseAvatarPanelDisplayer, this);

            ReportToAnalytics(new BKAnalyticsEventTutorial(BoardKings.Analytics.TutorialEventType.TutorialChooseAvatar));
            avatarPromise.Then(OnAvtarSelected);
        }

        private void OnAvtarSelected(int avatarId)
        {
            TutorialData.SelectedAvatar = avatarId;
            SaveTutorialData();

            // The listener is attached before ChangeAppearence is called, so a success response
            // dispatched during that call is still caught; AddOnce drops it after the first
            // dispatch.
            ResponseChangeAppearanceSuccessSignal.AddOnce(OnSelectionCompleted);
            InventoryModel.ChangeAppearence(new ChangeAppearanceData { AvatarId = avatarId }, ChangeAppearanceSourceType.Tutorial);
            ReportAvatarSelectionToAnalytics(avatarId);
        }

        private void ReportAvatarSelectionToAnalytics(int avatarId)
        {
            ReportToAnalytics(new BKAnalyticsEventTutorialAvatarChosen(avatarId));
            InventoryModel.RegisterAvatarDataToPeopleUpdate(avatarId);
        }

        private void OnSelectionCompleted(ServerResponseChangeAppearance response, ChangeAppearanceSourceType changeAppearanceSourceType)
        {
            EndStep();
            Release();
        }

        private void EndStep()
        {
            IMainPlayerDisplayer mainPlayerDisplayer = DisplayManager.BorrowDisplayer<IMainPlayerDisplayer>(this);
            mainPlayerDisplayer.Show();
            DisplayManager.ReturnDisplayer<IMainPlayerDisplayer>(mainPlayerDisplayer, this);
        }

        protected override void SkipStep()
        {
            // SelectedAvatar is null when no choice was saved earlier, in which case only the main
            // player display is restored.
            int? selectedAvatar = TutorialData.SelectedAvatar;
            if (selectedAvatar != null)
            {
                InventoryModel.ChangeAppearence(new ChangeAppearanceData { AvatarId = (byte)selectedAvatar }, ChangeAppearanceSourceType.Tutorial);
            }
            EndStep();
        }
    }
}
