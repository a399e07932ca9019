/*
 * Drives the mission quest admin panel, which lets a tester force the next wheel result and grant
 * mission energy. The panel is shown only while a mission is active. This is checked on register
 * and again on each admin panel toggle, and the dropdown is rebuilt from the current wheel's slot
 * values. A chosen result goes to the admin model, and energy goes out through the set-resources
 * request signal.
 */
using System.Linq;
using BoardKings.Admin;
using BoardKings.GUI.AdminPanel.Signals;
using BoardKings.GUI.Signals;
using BoardKings.MissonQuest;
using BoardKings.MissonQuest.Service;
using BoardKings.Utils;
using BoardKings.Utils.StrangeIOC;

namespace BoardKings.GUI.AdminPanel
{
	public class MissionQuestAdminPanelMediator : BaseMediator<MissionQuestAdminPanelView>
	{
		[Inject]
		public RequestSetResourcesSignal RequestSetResourcesSignal {get; private set;}
		
		[Inject]
		public ToggleAdminPanelSignal ToggleAdminPanelSignal {get; private set;}
		
		[Inject]
		public IAdminModel AdminModel {get; private set;}
		
		[Inject]
		public IMissionStateModel MissionStateModel {get; private set;}
		
		[Inject]
		public IMissionQuestService MissionQuestService {get; private set;}

		public override void OnRegister()
		{
			this.MediatedView.SetResultSignal.AddListener(this.OnSetResult);
			this.ToggleAdminPanelSignal.AddListener(this.OnAdminPanelToggle);

			this.ResetPanel();
		}

		public override void OnRemove()
		{
			this.MediatedView.SetResultSignal.RemoveListener(this.OnSetResult);
			this.ToggleAdminPanelSignal.RemoveListener(this.OnAdminPanelToggle);
		}

		private void ResetPanel()
		{
			this.MediatedView.gameObject.SafeSetActive(this.MissionQuestService.IsMissionActive);

			if (!this.MissionQuestService.IsMissionActive)
			{
				return;
			}
			
			var wheelValues = this.MissionQuestService.CurrentWheelConfiguration.WheelSlots.Select(slot => slot.Value).ToList();
			this.MediatedView.Initialize(wheelValues);
		}
		
		private void OnSetResult(byte? spinResult, int? addedEnergy)
		{
			// A null spin result clears any forced result.
			this.AdminModel.NextMissionQuestSpinResult = spinResult;

			if (addedEnergy != null)
			{
				// Only GainedMissionEnergy is set, so the command skips the resource update and
				// only updates energy.
				this.RequestSetResourcesSignal.Dispatch(new SetResourcesSignalContext
				{
					GainedMissionEnergy = addedEnergy
				});
			}
		}

		private void OnAdminPanelToggle()
		{
			this.ResetPanel();
		}
	}
}
