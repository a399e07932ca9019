/*
 * Shows one emotion icon over a bunny for a given time, then hides every child of this object; a
 * new emotion replaces the current one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BoardKings.Population.MaxScripts
{
    public class PopulationItemEmotions : MonoBehaviour
    {
        public GameObject Scare;
        public GameObject Inlove;

        private void Start()
        {
            HideAll();
        }

        public void SetEmotion(PopulationEmotionType emotionType, float duration)
        {
            // The previous hide timer is stopped so that it cannot hide the new emotion early.
            StopAllCoroutines();
            HideAll();

            GameObject emotion = null;
            switch (emotionType)
            {
                case PopulationEmotionType.Scare:
                    emotion = Scare;
                    break;
                case PopulationEmotionType.Inlove:
                    emotion = Inlove;
                    break;
            }

            // Emotion types without a matching case leave all icons hidden and start no timer.
            if (emotion != null)
            {
                emotion.SetActive(true);
                StartCoroutine(WiatToHideEmotions(duration));
            }
        }

        private IEnumerator WiatToHideEmotions(float duration)
        {
            yield return new WaitForSeconds(duration);
            HideAll();
        }

        public void HideAll()
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                transform.GetChild(i).gameObject.SetActive(false);
            }
        }
    }
}
