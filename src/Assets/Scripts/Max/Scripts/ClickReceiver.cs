/*
 * Forwards a click on this object to the linked PopulationItemResources, which is assigned in the
 * inspector.
 */
using UnityEngine;

namespace BoardKings.Population.MaxScripts
{
    public class ClickReceiver : MonoBehaviour
    {
        [SerializeField]
        private PopulationItemResources _resources;

        public void OnClick()
        {
            _resources.OnResourceClicked();
        }
    }
}
