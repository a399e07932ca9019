/*
 * Base view for a quest bunny. It holds the bunny's transform and visibility flags, and it finds
 * the bunny's spawn and display spots through a location provider, keyed by the BunnyType that
 * each subclass supplies.
 */
using BoardKings.Cutscenes.Action;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace BoardKings.QuestBunnies
{
    public abstract class BaseQuestBunnyView : View
    {
        [SerializeField] private Transform _bunnyTransform;

        protected IQuestBunnyLocationProvider _locationProvider;

        public abstract QuestBunnyBehaviorType BehaviorType { get; }

        public abstract QuestBunnyType BunnyType { get; }

        public Transform BunnyTransform
        {
            get => _bunnyTransform;
            protected set => _bunnyTransform = value;
        }

        public virtual bool IsBunnyVisible => gameObject.activeInHierarchy;

        /// <summary>
        /// StartLocation and EndLocation read the provider set by InitializeLocationProvider, so
        /// that call must come first.
        /// </summary>
        public Transform StartLocation => _locationProvider.GetSpawnLocation(BunnyType);

        public Transform EndLocation => _locationProvider.GetDisplayLocation(BunnyType);

        public bool ShouldShowOnBoard { get; set; }

        public bool ShouldShowOnMingle { get; set; }

        public void InitializeLocationProvider(IQuestBunnyLocationProvider locationProvider)
        {
            _locationProvider = locationProvider;
        }

        public void PlaceAtDefaultPosition()
        {
            SetPosition(EndLocation.position, EndLocation.rotation);
        }

        public virtual void SetPosition(Vector3 newPosition, Quaternion newRotation)
        {
            // Rotation is set before position; both are world-space values applied to this view's
            // own transform, not to BunnyTransform.
            transform.rotation = newRotation;
            transform.position = newPosition;
        }

        public virtual bool ToggleShowHideByBoardOwnership(bool isOnBoard)
        {
            // The player's own board uses ShouldShowOnBoard and any other board uses
            // ShouldShowOnMingle; the returned value also tells the caller whether to go on.
            var shouldShow = isOnBoard ? ShouldShowOnBoard : ShouldShowOnMingle;
            gameObject.SetActive(shouldShow);

            return shouldShow;
        }
    }
}
