/*
 * Forwards the upgrade animation controller's completion event to the injected
 * UpgradeAnimationCompleteSignal. It subscribes when the mediator registers and unsubscribes when
 * it is removed, so a removed view stops dispatching it.
 */
using strange.extensions.mediation.impl;
using BoardKings.Building.Signals;
using BoardKings.Building;

namespace BoardKings.Building{
	public class UpgradeAnimationMediator : Mediator {

		[Inject]
		public UpgradeAnimationController MediatedAnimationController { get; set; }

		[Inject]
		public UpgradeAnimationCompleteSignal UpgradeAnimationCompleteSignal { get; set; }

		public override void OnRegister ()
		{
			MediatedAnimationController.OnUpgradeAnimationComplete.AddListener(OnUpgradeAnimationComplete);
		}

		public override void OnRemove ()
		{
			MediatedAnimationController.OnUpgradeAnimationComplete.RemoveListener(OnUpgradeAnimationComplete);
		}
			
		private void OnUpgradeAnimationComplete()
		{
			UpgradeAnimationCompleteSignal.Dispatch();
		}
    }
}
