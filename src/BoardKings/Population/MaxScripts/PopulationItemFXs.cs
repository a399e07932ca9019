/*
 * Plays one effect at a time on a bunny: ActivateFx hides every child, cancels any pending hide,
 * shows the chosen effect, and hides it again after three seconds.
 */
using System.Collections;
using UnityEngine;

namespace BoardKings.Population.MaxScripts
{
    public class PopulationItemFxs : Connected
    {
        public GameObject fx_Confety;
        public GameObject fx_Collect;
        public GameObject fx_CameraFlash;

        /// <summary>
        /// All effects start hidden when the object wakes, so none plays until it is requested.
        /// </summary>
        private void Awake()
        {
            HideAll();
        }

        public void ActivateFx(PopulationFxType fxType)
        {
            HideAll();
            StopAllCoroutines();

            GameObject fx = null;

            float timeToHide = 3f;

            switch (fxType)
            {
                case PopulationFxType.Confety:
                    fx = fx_Confety;
                    break;
                // The Stars type shows the collect effect object.
                case PopulationFxType.Stars:
                    fx = fx_Collect;
                    break;
                case PopulationFxType.CameraFlash:
                    fx = fx_CameraFlash;
                    break;
            }

            // Types without a matching case leave everything hidden with no timer running.
            if (fx != null)
            {
                fx.SetActive(true);
                StartCoroutine(Wait_To_Haid(timeToHide));
            }
        }

        private void HideAll()
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                transform.GetChild(i).gameObject.SetActive(false);
            }
        }

        private IEnumerator Wait_To_Haid(float _time)
        {
            yield return new WaitForSeconds(_time);
            HideAll();
        }
    }
}
