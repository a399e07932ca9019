/*
 * Sends a change to the player's resources and mission energy to the game server and applies it
 * locally once the call succeeds. The context may carry resource fields, gained mission energy, or
 * both, and each part is applied on its own after the promise resolves. A resource change updates
 * the resources model and reports success through the response signal. Energy goes to the
 * platformers service. A rejected promise reports failure with the exception message.
 */
using BoardKings.Economy;
using BoardKings.GUI.AdminPanel.Signals;
using BoardKings.MissonQuest;
using BoardKings.Game.Communication;
using MideRel.Logs;
using RSG;
using strange.extensions.command.impl;

namespace BoardKings.GUI.AdminPanel.Commands
{
	public class AddPlayerResourcesCommand : Command
	{
		[Inject]
		public IGameServerMediatorService GameServerMediatorService{get; set;}
		
		[Inject]
		public SetResourcesSignalContext ParamPlayerAddResources{get; set;}
		
		[Inject]
		public ResponseSetResourcesSignal ResponseSetResourcesSignal{get; set;}
		
		[Inject]
		public IResourcesModel ResourcesModel{get; set;}
		
		[Inject]
		public IPlatformersService PlatformersService {get; private set;}
		
		public override void Execute ()
		{
			IPromise<BaseServerResponse> getResult = this.GameServerMediatorService
				.SetPlayerResources(this.ParamPlayerAddResources.ResourcesFieldModel, this.ParamPlayerAddResources.GainedMissionEnergy);
			
			getResult.Then(response => {
				if(this.ParamPlayerAddResources.ResourcesFieldModel != null)
				{
					// Fields the request left null keep the model's current values; for example,
					// keys 500 with gems and rolls null sets keys to 500 and leaves the rest as
					// they were.
					var resources = new BKResource
					{
						Keys = this.ParamPlayerAddResources.ResourcesFieldModel.Keys ?? this.ResourcesModel.Keys,
						PremiumCurrency = this.ParamPlayerAddResources.ResourcesFieldModel.Gems ?? this.ResourcesModel.PremiumCurrency,
						Energy = this.ParamPlayerAddResources.ResourcesFieldModel.Rolls ?? this.ResourcesModel.Energy,
					};
					
					this.ResourcesModel.SetPlayerResources(resources);
					
					this.ResponseSetResourcesSignal.Dispatch(true, null);
				}
				// An energy-only request, as the mission quest panel sends, updates energy but
				// dispatches no response signal.
				if(this.ParamPlayerAddResources.GainedMissionEnergy != null)
				{
					this.PlatformersService.UpdateEnergy(this.ParamPlayerAddResources.GainedMissionEnergy.Value);
				}
			}).Catch(exception => {
				this.ResponseSetResourcesSignal.Dispatch(false, exception.Message);
			});
		}
	}
}
