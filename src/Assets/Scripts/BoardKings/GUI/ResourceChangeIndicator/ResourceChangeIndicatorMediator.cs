/*
 * Connects two show signals to the popup view. A single-resource signal becomes one popup
 * directly. A bundle signal is split into one popup for each nonzero currency, in a fixed order
 * with growing delays. The player's tutorial state is passed with every popup, and the view uses
 * it to choose the pivot the icons fly to.
 */
using BoardKings.GUI.ResourceChangeIndicator.Signals;
using BoardKings.GUI.UICanvas;
using BoardKings.Player;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace BoardKings.GUI.ResourceChangeIndicator {

public class ResourceChangeIndicatorMediator : Mediator {

    [Inject]
    public IMainUICanvas MainUICanvas { get; set; }

    [Inject]
    public ShowResourceChangeIndicatorSignal ShowResourceChangeIndicatorSignal { get; set; }

    [Inject]
    public ShowBKResourceChangeIndicatorSignal ShowBKResourceChangeIndicatorSignal { get; set; }

    [Inject]
    public ResourceChangeIndicatorView MediatedResourceChangeIndicatorView { get; set; }

    [Inject]
    public IPlayerModel PlayerModel { get; set; }

    /// <summary>
    /// Listeners are added after base registration and removed before base removal, so they exist
    /// only while the mediator is registered.
    /// </summary>
    public override void OnRegister() {
        base.OnRegister();

        ShowResourceChangeIndicatorSignal.AddListener (OnShowResourceIndicator);
        ShowBKResourceChangeIndicatorSignal.AddListener (OnShowBKResourceIndicator);
    }

    public override void OnRemove() {
        ShowResourceChangeIndicatorSignal.RemoveListener (OnShowResourceIndicator);
        ShowBKResourceChangeIndicatorSignal.RemoveListener (OnShowBKResourceIndicator);

        base.OnRemove();
    }

    private void OnShowResourceIndicator(ResourceChangeIndicatorSignalContext context) {
        ShowIndicator (context.ResourceType, context.ResourceAmount, context.WorldPosition, context.Delay, context.Scale);
    }

    /// <summary>
    /// All popups from this mediator go through here, so each carries the current tutorial state.
    /// </summary>
    private void ShowIndicator(ResourceChangeType type, long amount, Vector3 worldPosition, float delay, float scale) {
        MediatedResourceChangeIndicatorView.ShowPopupAtPosition (type, amount, worldPosition, MainUICanvas, delay, scale, PlayerModel.IsOnTutorial);
    }

    /// <summary>
    /// Order is premium currency, energy, keys, cash; each shown popup pushes the next one 0.5 s
    /// later. With Delay 0.2 and only energy and cash nonzero, energy shows at 0.2 and cash at 0.7.
    /// An all-zero bundle shows nothing.
    /// </summary>
    private void OnShowBKResourceIndicator(BKResourceChangeIndicatorSignalContext context) {
        var resource = context.Resource;

        var resourceType = ResourceChangeType.Cash;
        long resourceAmount = 0;
        float currentDelay = 0f;

        if (resource.PremiumCurrency != 0) {
            // HideResourceIcon switches to the Resource type, and the popup then shows whatever
            // icon, if any, is mapped to that type.
            resourceType = context.HideResourceIcon ? ResourceChangeType.Resource : ResourceChangeType.Gem;
            resourceAmount = resource.PremiumCurrency;
            ShowIndicator (resourceType, resourceAmount, context.WorldPosition, context.Delay + currentDelay, context.Scale);
            currentDelay += 0.5f;
        }
        if (resource.Energy != 0) {
            resourceType = context.HideResourceIcon ? ResourceChangeType.Resource : ResourceChangeType.LiveOrEnergy;
            resourceAmount = resource.Energy;
            ShowIndicator (resourceType, resourceAmount, context.WorldPosition, context.Delay + currentDelay, context.Scale);
            currentDelay += 0.5f;
        }
        if (resource.Keys != 0) {
            resourceType = context.HideResourceIcon ? ResourceChangeType.Resource : ResourceChangeType.Key;
            resourceAmount = resource.Keys;
            ShowIndicator (resourceType, resourceAmount, context.WorldPosition, context.Delay + currentDelay, context.Scale);
            currentDelay += 0.5f;
        }
        if (resource.Cash != 0) {
            resourceType = context.HideResourceIcon ? ResourceChangeType.Resource : ResourceChangeType.Cash;
            resourceAmount = resource.Cash;
            ShowIndicator (resourceType, resourceAmount, context.WorldPosition, context.Delay + currentDelay, context.Scale);
            currentDelay += 0.5f;
        }
    }
}
}
