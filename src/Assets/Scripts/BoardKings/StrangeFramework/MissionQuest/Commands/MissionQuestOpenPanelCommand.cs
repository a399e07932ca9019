using BoardKings.Analytics;
using BoardKings.GUI.Popup;
using BoardKings.GUI.Popup.Signals;
using BoardKings.MissonQuest.Service;
using BoardKings.Services;
using BoardKings.Utils.GUI;
using strange.extensions.command.impl;

namespace BoardKings.MissonQuest.Commands
{
    public class MissionQuestOpenPanelCommand : Command
    {
        [Inject] public IMissionQuestService MissionQuestService { get; private set; }
        [Inject] public OpenUIPanelSignal OpenUIPanelSignal { get; private set; }
        [Inject] public ShowPopupSignal ShowPopupSignal { get; private set; }
        [Inject] public MissionQuestSourceType ParamMissionQuestSourceType { get; private set; }
        
        [Inject] public IPlayerEngagementService PlayerEngagementService { get; private set;} 
        
        public override void Execute()
        {
            var opeSucceeded = PlayerEngagementService.CanOpenMissionQuest;
            // if the source is the promotion popup and mission quest is not available the popup was closed, so we don't want to allow opening again [SIL-2655]
            var closeTheProcess = !opeSucceeded || (!MissionQuestService.IsMissionActive && ParamMissionQuestSourceType == MissionQuestSourceType.PromotionPopup);
            if (closeTheProcess)
            {
                // we are not supposed to open mission quest, don't allow it
                return;
            }

            if (MissionQuestService.IsMissionActive)
            {
                OpenUIPanelSignal.Dispatch(UIPanelType.PlatformerUI, ParamMissionQuestSourceType);
            }
            else
            {
                ShowPopupSignal.Dispatch(new ShowPopupData(PopupType.MissionQuestExpired, null, PopupPriorityType.Critical));
            }
        }
    }
}
