/*
 * Before running the base resource-animation setup, swaps the view's animated prefab for one built
 * from the active tournament configuration's collectible prefab.
 */
using BoardKings.Effects;
using BoardKings.Tournament;

namespace BoardKings.GUI.Tournament.Effects
{
    public class TournamentResourcesAnimationMediator : BasicResourcesAnimationMediator<TournamentResourcesAnimationView>
    {
        [Inject] public ITournamentCampaignService TournamentCampaignService { get; private set; }

        protected override void InternalInitialize()
        {
            MediatedView.OverrideAnimatedPrefab(TournamentCampaignService.TournamentVisualConfiguration.CollectiblePrefab);
            base.InternalInitialize();
        }
    }
}
