/*
 * Plays the "Pass By" or "Land" animator state for a tile's building, and does nothing when layer
 * 0 of the controller lacks that state. TileAnimationMediator compares BuildingType against each
 * step event.
 */
using BoardKings.Building;
using BoardKings.Core;
using BoardKings.Player;
using MideRel.Logs;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace BoardKings.Path
{
    public class TileAnimationView : View
    {
        [SerializeField]
        private Animator _animator;

        [SerializeField]
        public BuildingType BuildingType;

        /// <summary>
        /// State names are hashed once and shared by all instances.
        /// </summary>
        private static readonly int PassbyState = Animator.StringToHash("Pass By");
        private static readonly int LandState = Animator.StringToHash("Land");

        public void PlayPassbyAnimation()
        {
            if (_animator.HasState(0, PassbyState))
            {
                _animator.Play(PassbyState);
            }
        }

        public void PlayLandAnimation()
        {
            if (_animator.HasState(0, LandState))
            {
                _animator.Play(LandState);
            }
        }
    }
}
