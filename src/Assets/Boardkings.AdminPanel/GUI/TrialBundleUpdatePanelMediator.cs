/*
 * Connects the admin bundle panel to the bundle-update signals. OnEnabled subscribes to the view's
 * SetTrialBundleToLoad event and OnDisabled removes that handler. Each event looks up a bundle id
 * by index, wraps it in a TournamentBundleData, and dispatches it on the tournament or challenge
 * signal according to the trial type.
 */
using System;
using System.Collections.Generic;
using BoardKings.Challenge.Signals;
using BoardKings.Tournament.Communication.Signals;
using BoardKings.Tournament.Data;
using BoardKings.Tournament.Loader;
using BoardKings.Utils;
using BoardKings.Utils.StrangeIOC;
using MideRel.Extensions;

namespace BoardKings.GUI.AdminPanel
{
    public class TrialBundleUpdatePanelMediator : BaseMediator<TrialBundleUpdatePanelView>
    {
        /// <summary>
        /// Read by index in OnTrialBundleToLoad; while it is null or empty, every request is
        /// ignored.
        /// </summary>
        private List<string> _bundleIds;

        [Inject]
        public UpdateTournamentBundleDataSignal UpdateTournamentBundleDataSignal { get; private set; }

        [Inject]
        public UpdateChallengeBundleDataSignal UpdateChallengeBundleDataSignal { get; private set; }

        [Inject]
        public ITournamentBundleProvider TournamentBundleProvider { get; private set; }

        public override void OnEnabled()
        {
            base.OnEnabled();

            MediatedView.SetTrialBundleToLoad += OnTrialBundleToLoad;

            // The panel starts hidden right after subscribing.
            GameObjectUtils.SafeSetActive(gameObject, false);
        }

        public override void OnDisabled()
        {
            base.OnRemove();

            MediatedView.SetTrialBundleToLoad -= OnTrialBundleToLoad;
        }

        private void OnTrialBundleToLoad(TrialBundleUpdatePanelView.TrialType type, int bundleIdIndex)
        {
            // An index at or past the end dispatches nothing; for example, index 3 with three ids.
            if (_bundleIds.IsNullOrEmpty() || bundleIdIndex >= _bundleIds.Count)
                return;

            string fixBundleName = _bundleIds[bundleIdIndex];

            // The id string serves as both the bundle name and the Id, and the version is fixed at
            // 1. The same data type is sent for both trial types.
            var bundleData = new TournamentBundleData
            {
                AssetBundleName = fixBundleName, 
                AssetBundleVersion = 1, 
                Id = fixBundleName
            };

            switch (type)
            {
                case TrialBundleUpdatePanelView.TrialType.Tournament:
                    UpdateTournamentBundleDataSignal.Dispatch(bundleData);
                    break;
                case TrialBundleUpdatePanelView.TrialType.Challenge:
                    UpdateChallengeBundleDataSignal.Dispatch(bundleData);
                    break;
            }
        }
    }
}
