/*
 * Exposes two values set in the Unity inspector to other code: the population facade object and a
 * party resources scale that defaults to 1.8.
 */
using BoardKings.Population.MaxScripts;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace BoardKings.Population
{
    public class PopulationView : View
    {
        public PopulationFacade PopulationFacade
        {
            get { return _populationFacade; }
        }
        public float PartyResourcesScale
        {
            get { return _partyResourcesScale; }
        }

        [SerializeField] private PopulationFacade _populationFacade;
        [SerializeField] private float _partyResourcesScale = 1.8f;
    }
}
