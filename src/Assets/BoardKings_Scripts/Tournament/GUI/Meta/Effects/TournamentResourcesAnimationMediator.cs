/*
 * Before base initialization, replaces the view's animated prefab with the CollectiblePrefab of
 * the campaign's trial visual configuration. When there is no configuration, the view keeps its
 * own prefab.
 */
using BoardKings.Effects;
using BoardKings.Tournament;
using BoardKings.Tournament.Effects;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.Trial.Tournament.Effects
{
    public class TournamentResourcesAnimationMediator : BasicResourcesAnimationMediator<TournamentResourcesAnimationView>
    {
        [Inject]
        public ITournamentCampaignService TournamentCampaignService { get; private set; }

        protected override void InternalInitialize()
        {
            if (TournamentCampaignService.TrialVisualConfiguration != null)
            {
                MediatedView.OverrideAnimatedPrefab(TournamentCampaignService.TrialVisualConfiguration.CollectiblePrefab);
            }
            
            // Base initialization runs after the override, so whatever it does already sees the
            // replaced prefab.
            base.InternalInitialize();
        }
    }
}
