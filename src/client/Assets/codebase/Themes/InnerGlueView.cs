using UnityEngine;

namespace BoardKings.Themes
{
    // The board's inner glue (the ground inside the path) and the population walking on it.
    public class InnerGlueView : MonoBehaviour
    {
        public GameObject[] PopulationObjects = new GameObject[0];

        public void ChangePopulationVisiblity(bool isVisible)
        {
            foreach (GameObject populationObject in PopulationObjects)
            {
                if (populationObject != null)
                {
                    populationObject.SetActive(isVisible);
                }
            }
        }
    }
}
