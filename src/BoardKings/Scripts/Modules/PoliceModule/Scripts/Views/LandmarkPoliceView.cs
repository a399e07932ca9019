/*
 * Drives the landmark's police car animator through two bool parameters and raises
 * OnPoliceDeployed when the car is shown. Both parameter hashes are computed once and shared by
 * all instances.
 */
using System;
using MideRel.Extensions;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace BoardKings.Police
{
    public class LandmarkPoliceView : View
    {
        private static readonly int ShowPoliceTriggerName = Animator.StringToHash("ShowPolice");
        private static readonly int PoliceAlreadyDeployedParamName =
            Animator.StringToHash("PoliceAlreadyDeployed");

        [SerializeField] private Animator _animator;
        
        public event Action<int> OnPoliceDeployed;

        public void ShowHidePoliceCar(bool show, bool shouldPlayEnterAnimation, int landmarkTileIndex = -1)
        {
            // Inverted flag: asking for no enter animation sets PoliceAlreadyDeployed to true.
            bool policeAlreadyDeployed = !shouldPlayEnterAnimation;
            _animator.SetBool(PoliceAlreadyDeployedParamName, policeAlreadyDeployed);
            _animator.SetBool(ShowPoliceTriggerName, show);

            // Hiding still updates both animator parameters but raises no event, so listeners only
            // hear about shows, with -1 as the tile index when the caller omits it.
            if (show)
            {
                OnPoliceDeployed.SafeInvoke(landmarkTileIndex);
            }
        }
    }
}
