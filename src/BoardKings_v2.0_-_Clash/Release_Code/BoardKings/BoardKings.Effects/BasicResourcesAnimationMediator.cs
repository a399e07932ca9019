using System;
using BoardKings.Audio;
using BoardKings.Audio.SFX;
using BoardKings.GameCamera;
using BoardKings.GUI.ResourceChangeIndicator;
using BoardKings.GUI.ResourceChangeIndicator.Signals;
using BoardKings.ResourcesIndication;
using BoardKings.Utils.StrangeIOC;
using RSG;
using UnityEngine;

namespace BoardKings.Effects
{
    public class BasicResourcesAnimationMediator<T> : BaseMediator<T>
        where T : BasicResourcesAnimationView
	{
		#region Private methods

		[Inject] public ISFXManager SFXManager { get; set; }

		[Inject] public IRootCameraController RootCameraController { get; set; }

		[Inject] public IResourcesIndicationService ResourcesIndicationService { get; private set; }

		private readonly string[] _resourcesAddedSfx = {"ResourcesAdded1", "ResourcesAdded2"};

		#endregion

		public override void OnRegister()
		{
			base.OnRegister();

			// The reward camera needs to reference the UI camera for placing objects
			MediatedView.MainCamera = RootCameraController.MainCamera;
			MediatedView.UICamera = RootCameraController.MainUICamera;

			// Listen to when the objects reach the destination, so that we can perform actions
			((BasicResourcesAnimationView)MediatedView).ObjectReachedDestinationSignal.AddListener(OnObjectReachingDestination);

			// Listen to when a resoure change is triggered
			ResourcesIndicationService.IndicateResourceSignal.AddListener(OnResourceChange);
		}

		[PostConstruct]
		public void Initialize()
		{
			// NOTE: We need to initialize the animated object pool here, as in the case of a remote effect (example:POWER SHOT effect),
			// the OnRegister of this mediator never gets called due to the fact that the effect mediator has been removed much earlier. 
			// Initializing here guarantees that the pool will always get initialized.
			InternalInitialize();
		}

		protected virtual void InternalInitialize()
		{
			MediatedView.Initialize();
		}

		private void OnResourceChange(ResourceIndicationContext context)
		{
			if (!gameObject.activeInHierarchy || !context.AnimateToUI || context.ResourceType != MediatedView.TargetResource)
			{
				return;
			}

			ShowResourceChange(context.ResourceType, context.WorldPosition, context.ResourceAmount, context.Promise, context.IsReversed);
		}

		private void OnObjectReachingDestination()
		{
			var randomSfx = UnityEngine.Random.Range(0, _resourcesAddedSfx.Length);
			SFXManager.Play(_resourcesAddedSfx[randomSfx]);
		}

		private void ShowResourceChange(ResourceType changeType, Vector3 targetPosition, long amount, Promise promise, bool isReversed)
		{
			MediatedView.MainCamera = RootCameraController.MainCamera;
			MediatedView.UICamera = RootCameraController.MainUICamera;

			MediatedView.StartAnimate(amount, targetPosition, promise, isReversed);
		}

		public override void OnRemove()
		{
			((BasicResourcesAnimationView)MediatedView).ObjectReachedDestinationSignal.RemoveListener(OnObjectReachingDestination);
			ResourcesIndicationService.IndicateResourceSignal.RemoveListener(OnResourceChange);
			base.OnRemove();
		}
	}
}
