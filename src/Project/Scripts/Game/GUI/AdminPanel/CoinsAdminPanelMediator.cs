/*
 * Connects the coins admin panel to the player's resources model and to the set-resources request
 * flow. On register it fills the panel's inputs from the model. It fills them again whenever the
 * view asks for a sync. When the view submits, blank fields are filled from the model and a
 * request signal is dispatched if any field holds a value. The response signal makes the view
 * flash its status and logs any error text.
 */
using BoardKings.Economy;
using BoardKings.GUI.AdminPanel.Communication.ServerObjects;
using BoardKings.GUI.AdminPanel.Signals;
using BoardKings.Utils.StrangeIOC;
using JetBrains.Annotations;
using MideRel.Extensions;
using MideRel.Logs;

namespace BoardKings.GUI.AdminPanel
{
	public class CoinsAdminPanelMediator : BaseMediator<CoinsAdminPanelView>
	{
		[Inject]
		public IResourcesModel ResourcesModel { get; set;}
		
		[Inject]
		public RequestSetResourcesSignal RequestSetResourcesSignal { get; set;}
		
		public override void OnRegister()
		{
			this.MediatedView.SetResourcesEvent += this.OnSetResources;
			this.MediatedView.GetResourcesEvent += this.OnResourcesSync;
			
			this.AddListener<ResponseSetResourcesSignal, bool, string>(this.OnResourceRemotlySet);
			
			this.InitializeResourcesFields();
		}
		
		public override void OnRemove()
		{
			this.MediatedView.SetResourcesEvent -= this.OnSetResources;
			this.MediatedView.GetResourcesEvent -= this.OnResourcesSync;
		}
		
		private void OnSetResources(PlayerResourcesFieldModel resources)
		{
			// Fills only the fields the view left null with current model values, so a partly
			// filled form keeps the model's values for the rest.
			resources.PopulateDefaults(
				this.ResourcesModel.Keys, 
				this.ResourcesModel.PremiumCurrency, 
				this.ResourcesModel.Energy);
			
			// Skips the request when every field is still null after the defaults are applied.
			if (resources.IsValid())
			{
				this.RequestSetResourcesSignal.Dispatch(new SetResourcesSignalContext
					{
						ResourcesFieldModel = resources
					}
				);
			}
		}
		
		private void OnResourcesSync()
		{
			this.InitializeResourcesFields();
		}
		
		private void InitializeResourcesFields()
		{
			this.MediatedView.SetResourcesFields(
				PlayerResourcesFieldModel.CreatePlayerResources(
					this.ResourcesModel.Keys,
					this.ResourcesModel.PremiumCurrency,
					this.ResourcesModel.Energy));
		}
		/// <summary>
		/// Handles ResponseSetResourcesSignal, which the command sends as true and null on success,
		/// or as false and the exception message on failure.
		/// </summary>
		private void OnResourceRemotlySet(bool success, [CanBeNull] string errorMessage)
		{
			this.MediatedView.BlinkResponseStatus(success);
			if (!errorMessage.IsNullOrEmpty())
			{
				JellyLogger.Log(errorMessage, LogLevelType.Error);
			}
		}
		
	}
}
