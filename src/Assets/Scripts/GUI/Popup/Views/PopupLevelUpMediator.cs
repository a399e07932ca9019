/*
 * On each show of the level-up popup, passes the current progression level to the view and then
 * publishes a LevelUpEntered event.
 */
using BoardKings.Services;
using BoardKings.Progression;
using BoardKings.Types;
using BoardKings.Landmarks;
using UnityEngine;

namespace BoardKings.GUI.Popup
{
    public class PopupLevelUpMediator : BasePopupMediator
    {
        [Inject]
        public PopupLevelUpView PopupLevelUpView { get; private set; }
        [Inject]
        public IProgressionService ProgressionService { get; private set; }
        [Inject]
        public IBKEventService EventService { get; private set; }

        protected override PopupType PopupType => PopupType.LevelUp;
        protected override PopupView MediatedBasePopupView => PopupLevelUpView;

        protected override void OnPopupShown(PopupView source)
        {
            base.OnPopupShown(source);
            // The view treats this value as the previous level and shows the two levels after it.
            int playerLevel = ProgressionService.ProgressionLevel;
            PopupLevelUpView.SetPlayerLevel(playerLevel);
            EventService.PublishEvent(BKEventType.LevelUpEntered);
        }
    }
}
