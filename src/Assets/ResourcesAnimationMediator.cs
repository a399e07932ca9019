/*
 * Starts the view's resource animation when a resource change signal concerns the resource that
 * view is set to show. Two signals feed it. One carries a single resource type and amount, and the
 * other carries a bundle of amounts from which the view's resource is picked, with zero ignored.
 * Cameras from the root camera controller are handed to the view on register and again before each
 * animation.
 */
using BoardKings.GameCamera;
using BoardKings.GUI.ResourceChangeIndicator;
using BoardKings.GUI.ResourceChangeIndicator.Signals;
using BoardKings.Utils.StrangeIOC;
using UnityEngine;

namespace BoardKings.Effects
{
    public class ResourcesAnimationMediator : BaseMediator<ResourcesAnimationView>
    {
        [Inject]
        public IRootCameraController RootCameraController { get; set; }

        public override void OnRegister()
        {
            base.OnRegister();
            AddListener<ShowResourceChangeIndicatorSignal, ResourceChangeIndicatorSignalContext>(OnResourceChange);
            AddListener<ShowBKResourceChangeIndicatorSignal, BKResourceChangeIndicatorSignalContext>(OnBKResourceChange);

            // Gives the view cameras before any animation runs.
            MediatedView.MainCamera = RootCameraController.MainCamera;
            MediatedView.UICamera = RootCameraController.MainUICamera;
        }

        private void OnBKResourceChange(BKResourceChangeIndicatorSignalContext context)
        {
            var resourceAmount = GetRelevantResourceAmount(context, MediatedView.TargetResource);

            // Zero means the bundle holds nothing for this view's resource. The single-resource
            // path has no such check, so a zero amount there still animates.
            if (resourceAmount == 0) return;

            ShowResourceChange(MediatedView.TargetResource, context.WorldPosition, resourceAmount);
        }

        private void OnResourceChange(ResourceChangeIndicatorSignalContext context)
        {
            ShowResourceChange(context.ResourceType, context.WorldPosition, context.ResourceAmount);
        }

        private long GetRelevantResourceAmount(BKResourceChangeIndicatorSignalContext context, ResourceChangeType changeType)
        {
            var resource = context.Resource;
            // Example: a view showing Cash with resource.Cash at 50 gets 50. Carrots reads Keys,
            // Gems reads PremiumCurrency, and any other type gives 0, so it is skipped.
            switch (changeType)
            {
                case ResourceChangeType.Carrots:
                    return resource.Keys;
                case ResourceChangeType.Cash:
                    return resource.Cash;
                case ResourceChangeType.Energy:
                    return resource.Energy;
                case ResourceChangeType.Gems:
                    return resource.PremiumCurrency;
                default:
                    return 0;
            }
        }

        private void ShowResourceChange(ResourceChangeType changeType, Vector3 targetPosition, long amount)
        {
            // Each mediator acts only for its own view's resource.
            if (changeType != MediatedView.TargetResource) return;

            // Cameras are read again so the view uses what the controller returns at animation
            // time.
            MediatedView.MainCamera = RootCameraController.MainCamera;
            MediatedView.UICamera = RootCameraController.MainUICamera;
            MediatedView.StartAnimate(amount, targetPosition);
        }
    }
}
