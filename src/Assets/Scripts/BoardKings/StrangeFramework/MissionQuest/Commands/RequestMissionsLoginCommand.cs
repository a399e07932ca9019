using BoardKings.Game.Communication;
using BoardKings.GUI;
using BoardKings.LoginSettings;
using BoardKings.MissionPanel;
using BoardKings.MissonQuest.Communication;
using BoardKings.Services;
using DataObjects.Timers;
using MideRel.Extensions;
using strange.extensions.command.impl;

namespace BoardKings.MissonQuest.Commands
{
    public class RequestMissionsLoginCommand : Command
    {
        [Inject] public IGameServerMediatorService GameServerMediatorService { get; private set ; }
        [Inject] public IPlatformersService PlatformersService { get; private set; }
        [Inject] public BoardKings.Platformer.IPlatformerProvider PlatformerProvider { get; private set; }
        [Inject] public Player.IPlayerModel PlayerModel { get; private set; }
        
        [Inject] public Board.IBoardModel BoardModel { get; private set; }
        
        
        [Inject] public IPerksTimersModel PerksTimersModel { get; private set; }
        
        public override void Execute()
        {
            if (PlayerModel.IsOnTutorial)
            {
                return;
            }
            Retain();
            GameServerMediatorService.MissionsLogin().Then(response =>
            {
                if (response.Result != ServerResponseStatusType.OK ||
                    response.MissionConfiguration == null ||
                    response.MissionConfiguration.Milestones.IsNullOrEmpty() ||
                    response.MissionConfiguration.MissionStatusType == PlayerMissionStatusType.OutOfDuration ||
                    response.MissionConfiguration.MissionStatusType == PlayerMissionStatusType.Finished)
                {
                    return;
                }

                if (response.PerkTimers != null && !response.PerkTimers.ActiveInGameTimers.IsNullOrEmpty() &&
                    response.PerkTimers.ActiveInGameTimers.ContainsKey(PerkTimerType.MissionWheels))
                {
                    var missionTimer = response.PerkTimers.ActiveInGameTimers[PerkTimerType.MissionWheels] as MissionsTimerData;
                    if (missionTimer != null)
                    {
                        PerksTimersModel.UpdateTimerOfType(PerkTimerType.MissionWheels, missionTimer);    
                    }
                }

                var missionEnergyItems = BoardModel.IsOwnBoard
                    ? response.MissionEnergyItems
                    : response.MingleMissionEnergyItems;
                
                PlatformerProvider.Initialize();
                PlatformersService.Initialize(response.MissionConfiguration, missionEnergyItems, response);
                
            }).Finally(Release);
        }
    }
}
