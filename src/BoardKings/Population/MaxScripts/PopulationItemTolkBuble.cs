/*
 * Shows speech bubbles over a bunny. Play hides every bubble, looks up the length of the animator
 * clip named after the animation type, and shows the bubble for the bubble type. It then fires the
 * trigger of the same name and returns the clip length so callers can wait for it. A single hide
 * coroutine clears all bubbles once that time passes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace BoardKings.Population.MaxScripts
{
    /// <summary>
    /// Bubble objects assigned in the inspector, one for each reaction type that ActivateObject
    /// handles.
    /// </summary>
    [Serializable]
    public class BunnyRectionsBubles
    {
        public GameObject Love;
        public GameObject Jail;
        public GameObject Panic;
        public GameObject Cop;
        public GameObject Card;
        public GameObject Bye;
        public GameObject Wow;
        public GameObject Double;
        public GameObject Warning;
        public GameObject ChangeDice;
        public GameObject StealSuccess;
        public GameObject Hi;
        public GameObject Gibrish;
        public GameObject KeepRolling;
        public GameObject ChangeTheme;
    }

    public class PopulationItemTolkBuble : MonoBehaviour
    {
        [SerializeField] private Animator _animator;
        [SerializeField] private List<GameObject> _randomTalks;
        [SerializeField] private BunnyRectionsBubles _reactions;

        public float Play(PopulationBubleType type, PopulationBubleAnimationType animation_type, Sprite sprite = null)
        {
            HideAll();
            // The clip lookup and the trigger both use the enum name, so each animation type needs
            // a clip and a trigger with exactly that name in the controller.
            var lengthAnimation = _animator.runtimeAnimatorController
                                .animationClips
                                .FirstOrDefault(x => x.name == animation_type.ToString()).length;
            ActivateObject(type, lengthAnimation, sprite);
            _animator.SetTrigger(animation_type.ToString());

            // The returned length equals the time the bubble stays visible.
            return lengthAnimation;
        }

        private void ActivateObject(PopulationBubleType type, float duration, Sprite sprite = null)
        {
            GameObject bubble = null;

            switch (type)
            {
                case PopulationBubleType.RandomTolk:
                    // An empty random talk list shows no bubble and starts no hide timer;
                    // otherwise each entry is equally likely.
                    if (_randomTalks.Count > 0)
                    {
                        bubble = _randomTalks[UnityEngine.Random.Range(0, _randomTalks.Count)];
                    }
                    break;
                case PopulationBubleType.Warning:
                    bubble = _reactions.Warning;
                    break;
                case PopulationBubleType.ChangeDice:
                    bubble = _reactions.ChangeDice;
                    break;
                case PopulationBubleType.ChangeTheme:
                    bubble = _reactions.ChangeTheme;

                    // The theme bubble displays the sprite passed to Play on its SpriteRenderer; a
                    // null sprite leaves it showing nothing.
                    SpriteRenderer spriteRenderer = bubble.GetComponent<SpriteRenderer>();
                    if (spriteRenderer != null)
                    {
                        spriteRenderer.sprite = sprite;
                    }

                    break;
                case PopulationBubleType.StealSuccess:
                    bubble = _reactions.StealSuccess;
                    break;
                case PopulationBubleType.Hi:
                    bubble = _reactions.Hi;
                    break;
                case PopulationBubleType.Gibrish:
                    bubble = _reactions.Gibrish;
                    break;
                case PopulationBubleType.KeepRolling:
                    bubble = _reactions.KeepRolling;
                    break;
                case PopulationBubleType.Love:
                    bubble = _reactions.Love;
                    break;
                case PopulationBubleType.Bye:
                    bubble = _reactions.Bye;
                    break;
                case PopulationBubleType.Wow:
                    bubble = _reactions.Wow;
                    break;
                case PopulationBubleType.Card:
                    bubble = _reactions.Card;
                    break;
                case PopulationBubleType.Panic:
                    bubble = _reactions.Panic;
                    break;
                case PopulationBubleType.Double:
                    bubble = _reactions.Double;
                    break;
                case PopulationBubleType.Jail:
                    bubble = _reactions.Jail;
                    break;
                case PopulationBubleType.Cop:
                    bubble = _reactions.Cop;
                    break;
            }

            if (bubble != null)
            {
                bubble.SetActive(true);

                // Stopping the previous hide coroutine keeps an earlier bubble's timer from hiding
                // this one early.
                if(WaitToDesactivate != null)
                {
                    StopCoroutine(WaitToDesactivate);
                }

                WaitToDesactivate = StartCoroutine(Wait(duration));
            }
        }

        /// <summary>
        /// Handle of the latest hide coroutine, kept so that the next bubble can cancel it.
        /// </summary>
        private Coroutine WaitToDesactivate;

        private IEnumerator Wait(float duration)
        {
            yield return new WaitForSeconds(duration);
            HideAll();
        }

        /// <summary>
        /// Hides every direct child of this object, not only the bubble that was last shown.
        /// </summary>
        private void HideAll()
        {
            for(int i = 0; i < transform.childCount; i++)
            {
                transform.GetChild(i).gameObject.SetActive(false);
            }
        }
    }

}
