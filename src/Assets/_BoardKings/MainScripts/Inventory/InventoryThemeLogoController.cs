/*
 * Shows one logo at a time under _logosRoot. Each new sprite gets a fresh logo copy. The previous
 * copy receives the Close trigger and is destroyed when its animator's BasicAnimationState exit
 * signal fires. Every copy is tracked, so ClearAllLogos can remove all of them, including those
 * still animating out.
 */
using System.Collections.Generic;
using BoardKings.Utils.Animation;
using MideRel.Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.Inventory
{
    public class InventoryThemeLogoController : MonoBehaviour
    {
        [SerializeField] private GameObject _logoAsset;
        [SerializeField] private Transform _logosRoot;
        private List<GameObject> _currentLogosInHierarchy = new List<GameObject>();
        private GameObject _previousLogo;

        private static readonly int AnimationTriggerHideLogo = Animator.StringToHash("Close");

        public void ApplyThemeLogo(Sprite newImage)
        {
            if (newImage == null)
            {
                return;
            }
            //! Find an old logo and animate it out
            if (_previousLogo != null)
            {
                var logoAnimator = _previousLogo.GetComponent<Animator>();
                // A previous logo without an Animator stays in place here; only ClearAllLogos
                // removes it.
                if (logoAnimator != null)
                {
                    var animationState = logoAnimator.GetBehaviour<BasicAnimationState>();
                    animationState.ExitSignal.AddOnce(OnEndPreviousLogoCloseAnimation);
                    logoAnimator.SetTrigger(AnimationTriggerHideLogo);
                }
            }
            
            //! Just create the new logo
            var newLogo = Instantiate(_logoAsset);
            newLogo.transform.SetParent(_logosRoot, false);
            _currentLogosInHierarchy.Add(newLogo);
            var logoImage = newLogo.GetComponent<Image>();
            if (logoImage != null)
            {
                logoImage.sprite = newImage;
            }

            _previousLogo = newLogo;
        }

        private void OnEndPreviousLogoCloseAnimation(Animator oldLogoAnimator, AnimatorStateInfo stateInfo, int layer)
        {
            // The closed logo is destroyed and dropped from the tracked list, so ClearAllLogos
            // will not touch it again.
            Destroy(oldLogoAnimator.gameObject);
            _currentLogosInHierarchy.Remove(oldLogoAnimator.gameObject);
        }

        public void ClearAllLogos()
        {
            _currentLogosInHierarchy.ForEach((logo) =>
            {
                Destroy(logo.gameObject);
            });
            _currentLogosInHierarchy.Clear();
            _previousLogo = null;
        }
    }
}
