/*
 * Connector is a scene-wide holder of inspector-assigned references to the population subsystems.
 * Connected components look it up in Awake and reach those subsystems through their Connections
 * field.
 */
using BoardKings.Population.MaxScripts.Scripts;
using BoardKings.Population.MaxScripts.Scripts.UI;
using UnityEngine;

namespace BoardKings.Population.MaxScripts
{
    public class Connector : MonoBehaviour
    {
        public Debug_Stack DebugStack;
        public PopulationFacade PopulationApi;
        public PopulationPoolManager Pool;
        public PopulationManager Population;
        public PopulationScenarioManager ScenarioManager;
        public PopulationScenarioCreator ScenarioCreator;
        public PopulationMoods Moods;
        public PopulationNavManager NavigationNew;
    }

    public class Connected : MonoBehaviour
    {
        [HideInInspector]
        public Connector Connections;

        private void Awake()
        {
            // FindObjectOfType returns the first active Connector found, or null when none exists,
            // so Connections is only usable after Awake.
            Connections = FindObjectOfType<Connector>();
        }
    }
}
