/*
 * Owns at most one instance of each of four quest bunnies, instantiated from serialized prefabs
 * under this object, and routes each request by QuestBunnyType through GetBunny.
 * CreateBunnyWithDefaultBehavior creates a bunny on the first call and later reinitializes or
 * refreshes it, while SpawnBunnyAtPoint places one at a given pose. Move, jump, stop and animate
 * requests act only on bunnies whose BehaviorType is Default, cast to BaseActorBunnyView;
 * otherwise promise-returning calls resolve at once. The mayor and new mayor carry a swappable
 * model object stored here, so bunnies created later receive the current one.
 */
using BoardKings.DependencyBunnies;
using BoardKings.FeatureBunnies;
using System;
using BoardKings.Cutscenes.Action;
using RSG;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace BoardKings.QuestBunnies
{
    public class QuestBunniesManagerView : View
    {
        /// <summary>
        /// Options for creating or spawning a bunny. Clone copies each property into a new
        /// instance, so the OnLifecycleEnded delegate reference is shared with the source.
        /// </summary>
        public class BunnyParameters
        {
            public bool ShowInMingle { get; set; }
            public bool ShowOnBoard { get; set; }
            public bool StartAtPosition { get; set; }
            public bool IsQuestActive { get; set; }
            public Action OnLifecycleEnded { get; set; }

            public BunnyParameters Clone()
            {
                return new BunnyParameters
                {
                    ShowInMingle = ShowInMingle,
                    ShowOnBoard = ShowOnBoard,
                    StartAtPosition = StartAtPosition,
                    OnLifecycleEnded = OnLifecycleEnded,
                    IsQuestActive = IsQuestActive
                };
            }
        }
        
        [SerializeField] private BaseQuestBunnyView _storytellerPrefab;
        [SerializeField] private BaseActorBunnyView _mayorPrefab;
        [SerializeField] private BaseActorBunnyView _policeChiefPrefab;
        [SerializeField] private BaseActorBunnyView _newMayorPrefab;
        /// <summary>
        /// Mayor model used whenever no current mayor has been set.
        /// </summary>
        [SerializeField] private GameObject _defaultMayorBunny;

        private MayorDependencyBunnyView _mayor;
        private PoliceChiefDependencyBunnyView _policeChief;
        private NewMayorBunnyView _newMayor;
        private StorytellerBunnyView _storyteller;
        /// <summary>
        /// Current models for the mayor and new mayor; null until set, and handed to the bunny
        /// views when they are created, spawned or switched.
        /// </summary>
        private GameObject _currentMayor;
        private GameObject _newMayorModel;

        /// <summary>
        /// Per type: without an instance, creates one with the parameters and show flags; with
        /// forceInitialize, reruns default initialization on the existing bunny; otherwise applies
        /// a type-specific refresh. Null parameters make the call do nothing, and show flags are
        /// set only at creation except on the new mayor's refresh path.
        /// </summary>
        public void CreateBunnyWithDefaultBehavior(QuestBunnyType questBunnyType,
            IQuestBunnyLocationProvider locationProvider, BunnyParameters bunnyParameters, bool isOwnBoard, bool forceInitialize = false)
        {
            if (bunnyParameters == null)
            {
                return;
            }

            switch (questBunnyType)
            {
                case QuestBunnyType.Mayor:
                    // The mayor uses the current model, falling back to the default one.
                    GameObject mayorBunny = _currentMayor;
                    if (mayorBunny == null)
                    {
                        mayorBunny = _defaultMayorBunny;
                    }
                    if (_mayor == null)
                    {
                        _mayor = CreateBunny(_mayorPrefab, locationProvider, bunnyParameters, mayorBunny) as MayorDependencyBunnyView;
                        _mayor.ShouldShowOnBoard = bunnyParameters.ShowOnBoard;
                        _mayor.ShouldShowOnMingle = bunnyParameters.ShowInMingle;
                    }
                    else if(forceInitialize)
                    {
                        _mayor.InitializeAsDefault(locationProvider, mayorBunny, bunnyParameters.OnLifecycleEnded, bunnyParameters.StartAtPosition);
                    }
                    else
                    {
                        // An existing mayor without forceInitialize only gets its model switched,
                        // and SetCurrentMayor skips even that if the model is unchanged.
                        SetCurrentMayor(mayorBunny);
                    }
                    
                    break;
                case QuestBunnyType.NewMayor:
                    if (_newMayor == null)
                    {
                        _newMayor = CreateBunny(_newMayorPrefab, locationProvider, bunnyParameters, _newMayorModel) as NewMayorBunnyView;
                        _newMayor.ShouldShowOnBoard = bunnyParameters.ShowOnBoard;
                        _newMayor.ShouldShowOnMingle = bunnyParameters.ShowInMingle;
                    }
                    else if (forceInitialize)
                    {
                        _newMayor.InitializeAsDefault(locationProvider, _newMayorModel, bunnyParameters.OnLifecycleEnded, bunnyParameters.StartAtPosition);
                    }
                    else
                    {
                        // The new mayor's refresh reapplies the show flags against board ownership
                        // before resetting the bunny to its default state.
                        SetBunnyShowHide(QuestBunnyType.NewMayor, bunnyParameters.ShowOnBoard, bunnyParameters.ShowInMingle, isOwnBoard);
                        _newMayor.ResetBunnyToDefault();
                    }
                    break;
                case QuestBunnyType.PoliceChief:
                    if (_policeChief == null)
                    {
                        _policeChief = CreateBunny(_policeChiefPrefab, locationProvider, bunnyParameters) as PoliceChiefDependencyBunnyView;
                        _policeChief.ShouldShowOnBoard = bunnyParameters.ShowOnBoard;
                        _policeChief.ShouldShowOnMingle = bunnyParameters.ShowInMingle;
                    }
                    else if (forceInitialize)
                    {
                        // The police chief has no model, so null is passed; an existing police
                        // chief without forceInitialize is left as is.
                        _policeChief.InitializeAsDefault(locationProvider, null, bunnyParameters.OnLifecycleEnded, bunnyParameters.StartAtPosition);
                    }
                    break;
                case QuestBunnyType.Storyteller:
                    // The storyteller ignores forceInitialize: once created it is only moved back
                    // to its default position, and IsAlbumActive is set only at creation.
                    if (_storyteller == null)
                    {
                        _storyteller = CreateBunny(_storytellerPrefab, locationProvider, bunnyParameters) as StorytellerBunnyView;
                        _storyteller.ShouldShowOnBoard = bunnyParameters.ShowOnBoard;
                        _storyteller.ShouldShowOnMingle = bunnyParameters.ShowInMingle;
                        _storyteller.IsAlbumActive = bunnyParameters.IsQuestActive;
                    }
                    else
                    {
                        _storyteller.PlaceAtDefaultPosition();
                    }
                    break;
            }
        }
        
        /// <summary>
        /// Instantiates a missing bunny without initializing it, then lets its Spawn place it at
        /// the given position and rotation with the lifecycle callback. Unlike
        /// CreateBunnyWithDefaultBehavior, no show flags are applied here.
        /// </summary>
        public void SpawnBunnyAtPoint(QuestBunnyType questBunnyType, IQuestBunnyLocationProvider locationProvider,
            BunnyParameters bunnyParameters, Vector3 position, Quaternion rotation)
        {
            if (bunnyParameters == null)
            {
                return;
            }
            
            switch (questBunnyType)
            {
                case QuestBunnyType.Mayor:
                    if (_mayor == null)
                    {
                        _mayor = Instantiate(_mayorPrefab, transform) as MayorDependencyBunnyView;
                    }

                    _mayor.Spawn(locationProvider, position, rotation, bunnyParameters.OnLifecycleEnded, _currentMayor ?? _defaultMayorBunny);
                    break;
                case QuestBunnyType.NewMayor:
                    if (_newMayor == null)
                    {
                        _newMayor =Instantiate(_newMayorPrefab, transform) as NewMayorBunnyView;
                    }
                    
                    _newMayor.Spawn(locationProvider, position, rotation, bunnyParameters.OnLifecycleEnded, _newMayorModel);
                    break;
                case QuestBunnyType.PoliceChief:
                    if(_policeChief == null)
                    {
                        _policeChief = Instantiate(_policeChiefPrefab, transform) as PoliceChiefDependencyBunnyView;
                    }
                    
                    _policeChief.Spawn(locationProvider, position, rotation, bunnyParameters.OnLifecycleEnded);
                    break;
                case QuestBunnyType.Storyteller:
                    if(_storyteller == null)
                    {
                        _storyteller = Instantiate(_storytellerPrefab, transform) as StorytellerBunnyView;
                    }
                    
                    _storyteller.Spawn(locationProvider, position, rotation, bunnyParameters.OnLifecycleEnded);
                    break;
            }
        }

        /// <summary>
        /// Stores the show flags on the bunny and lets it decide its visibility from them and board
        /// ownership; a missing bunny is ignored.
        /// </summary>
        public void SetBunnyShowHide(QuestBunnyType dependencyBunnyType, bool showOnBoard, bool showInMingle, bool isOwnBoard)
        {
            BaseQuestBunnyView dependencyBunny = GetBunny(dependencyBunnyType);
            
            if (dependencyBunny == null)
            {
                return;
            }
            
            dependencyBunny.ShouldShowOnBoard = showOnBoard;
            dependencyBunny.ShouldShowOnMingle = showInMingle;
            dependencyBunny.ToggleShowHideByBoardOwnership(isOwnBoard);
        }

        public void StopBunnyMovement(QuestBunnyType bunnyType)
        {
            BaseQuestBunnyView bunnyView = GetBunny(bunnyType);
            // The cast below relies on every Default-behavior bunny being a BaseActorBunnyView.
            if (bunnyView == null || bunnyView.BehaviorType != QuestBunnyBehaviorType.Default)
            {
                return;
            }

            (bunnyView as BaseActorBunnyView).StopAllMovement();
        }
        
        /// <summary>
        /// Sends the police chief back to its origin, if one exists.
        /// </summary>
        public void HidePoliceRefreshOffer()
        {
            if (_policeChief != null)
            {
                _policeChief.GoBackToOrigin();
            }
        }

        public void SetDefaultMayor()
        {
            SetCurrentMayor(_defaultMayorBunny);
        }

        /// <summary>
        /// The same reference means no work; otherwise the model is stored for future creations
        /// and, if the mayor exists, swapped on it immediately.
        /// </summary>
        public void SetCurrentMayor(GameObject mayorBunny)
        {
            if(_currentMayor == mayorBunny)
            {
                return;
            }

            _currentMayor = mayorBunny;
            
            if (_mayor != null)
            {
                _mayor.SwitchBunny(mayorBunny);
            }
        }

        /// <summary>
        /// Unlike SetCurrentMayor, stores and switches the new mayor model even when it is
        /// unchanged.
        /// </summary>
        public void SetNewMayor(GameObject newMayorBunny)
        {
            _newMayorModel = newMayorBunny;
            
            if (_newMayor != null)
            {
                _newMayor.SwitchBunny(newMayorBunny);
            }
        }
        
        /// <summary>
        /// Walks a Default-behavior bunny from startingPoint, or from its current position when
        /// none is given, to moveLocation with the given rotation. The promise comes from
        /// MoveBunny, or is already resolved when the bunny is missing or not Default.
        /// </summary>
        public IPromise MoveBunnyToLocation(QuestBunnyType bunnyType, Vector3 moveLocation, 
            Quaternion rotation, Vector3? startingPoint = null)
        {
            BaseQuestBunnyView bunnyView = GetBunny(bunnyType);
            if (bunnyView == null || bunnyView.BehaviorType != QuestBunnyBehaviorType.Default)
            {
                return Promise.Resolved();
            }

            Vector3 startingPosition = startingPoint != null
                ? startingPoint.Value
                : bunnyView.transform.position;
            
            return (bunnyView as BaseActorBunnyView).MoveBunny(startingPosition, moveLocation, rotation);
        }
        
        /// <summary>
        /// The destination is an offset from the target bunny: bunnyDirection is rotated into the
        /// target's frame and scaled by distance, and the mover is turned to face the target.
        /// Example: a target at the origin with identity rotation, direction (0,0,1) and distance 2
        /// give destination (0,0,2) and look direction (0,0,-2), so the mover faces back toward the
        /// target. Asking a bunny to move to itself, or to a missing bunny, resolves at once.
        /// </summary>
        public IPromise MoveBunnyToBunny(QuestBunnyType bunnyType, QuestBunnyType toBunnyType, 
            Vector3 bunnyDirection, float distance, Vector3? startingPoint = null)
        {
            if (bunnyType == toBunnyType)
            {
                return Promise.Resolved();
            }

            BaseQuestBunnyView bunnyView = GetBunny(toBunnyType);
            if (bunnyView == null)
            {
                return Promise.Resolved();
            }
            
            Vector3 moveLocation = bunnyView.transform.position;
            
            Vector3 normalizedDistance = bunnyView.transform.rotation * bunnyDirection * distance;
            Vector3 moveLocationFromBunny = moveLocation + normalizedDistance;
            
            Vector3 lookAtDirection = moveLocation - moveLocationFromBunny;
            Quaternion finalRotation = Quaternion.LookRotation(lookAtDirection);
            
            return MoveBunnyToLocation(bunnyType, moveLocationFromBunny, finalRotation, startingPoint);
        }
        
        public IPromise JumpBunnyToLocation(QuestBunnyType bunnyType, Vector3 jumpLocation, 
            Quaternion rotation, float? jumpDuration = null, Vector3? startingPoint = null)
        {
            BaseQuestBunnyView bunnyView = GetBunny(bunnyType);
            if (bunnyView == null || bunnyView.BehaviorType != QuestBunnyBehaviorType.Default)
            {
                return Promise.Resolved();
            }

            // JumpBunny takes a facing direction, so the rotation is turned into its forward
            // vector.
            Vector3 lookAtDirection = rotation * Vector3.forward;
            
            Vector3 startingPosition = startingPoint != null
                ? startingPoint.Value
                : bunnyView.transform.position;
            
            return (bunnyView as BaseActorBunnyView).JumpBunny(startingPosition, jumpLocation, lookAtDirection, jumpDuration);
        }
        
        /// <summary>
        /// Same offset and facing calculation as MoveBunnyToBunny, ending in a jump with the
        /// optional duration instead of a walk.
        /// </summary>
        public IPromise JumpBunnyToBunny(QuestBunnyType bunnyType, QuestBunnyType toBunnyType, 
            Vector3 bunnyDirection, float distance, float? jumpDuration = null, Vector3? startingPoint = null)
        {
            if (bunnyType == toBunnyType)
            {
                return Promise.Resolved();
            }

            BaseQuestBunnyView bunnyView = GetBunny(toBunnyType);
            if (bunnyView == null)
            {
                return Promise.Resolved();
            }
            
            Vector3 jumpLocation = bunnyView.transform.position;
            
            Vector3 normalizedDistance = bunnyView.transform.rotation * bunnyDirection * distance;
            Vector3 jumpLocationFromBunny = jumpLocation + normalizedDistance;
            
            Vector3 lookAtDirection = jumpLocation - jumpLocationFromBunny;
            Quaternion finalRotation = Quaternion.LookRotation(lookAtDirection);
            
            return JumpBunnyToLocation(bunnyType, jumpLocationFromBunny, finalRotation, jumpDuration, startingPoint);
        }

        /// <summary>
        /// Single lookup used by every request; types outside the four handled cases yield null.
        /// </summary>
        private BaseQuestBunnyView GetBunny(QuestBunnyType dependencyBunnyType)
        {
            switch (dependencyBunnyType)
            {
                case QuestBunnyType.Mayor:
                    return _mayor;
                case QuestBunnyType.NewMayor:
                    return _newMayor;
                case QuestBunnyType.PoliceChief:
                    return _policeChief;
                case QuestBunnyType.Storyteller:
                    return _storyteller;
            }

            return null;
        }

        /// <summary>
        /// Default-behavior bunnies get full default initialization with the optional model,
        /// lifecycle callback and start-position flag; others only receive the location provider
        /// and are placed at their default position.
        /// </summary>
        private BaseQuestBunnyView CreateBunny(BaseQuestBunnyView bunnyPrefab, IQuestBunnyLocationProvider locationProvider, 
            BunnyParameters bunnyParameters, GameObject bunny = null)
        {
            BaseQuestBunnyView bunnyView = Instantiate(bunnyPrefab, transform);
            if (bunnyView.BehaviorType == QuestBunnyBehaviorType.Default)
            {
                (bunnyView as BaseActorBunnyView).InitializeAsDefault(locationProvider, bunny, bunnyParameters.OnLifecycleEnded, bunnyParameters.StartAtPosition);
            }
            else
            {
                bunnyView.InitializeLocationProvider(locationProvider);
                bunnyView.PlaceAtDefaultPosition();
            }

            return bunnyView;
        }

        public void RemoveBunny(QuestBunnyType bunnyType)
        {
            BaseQuestBunnyView bunnyView = GetBunny(bunnyType);
            if (bunnyView == null)
            {
                return;
            }

            // Unity destroys the object after the current update loop; afterwards the field
            // compares equal to null, so a later create or spawn call instantiates a new bunny.
            Destroy(bunnyView.gameObject);
        }

        public Transform GetBunnyTransform(QuestBunnyType bunnyType)
        {
            BaseQuestBunnyView bunnyView = GetBunny(bunnyType);
            
            // Returns null both for a missing bunny and for one that is inactive in the hierarchy,
            // so callers cannot attach to a hidden bunny.
            return bunnyView != null && bunnyView.gameObject.activeInHierarchy ? bunnyView.BunnyTransform : null;
        }

        /// <summary>
        /// Plays the animation only on an existing Default-behavior bunny; other requests are
        /// dropped silently.
        /// </summary>
        public void AnimateBunny(QuestBunnyType bunnyType, BunnyAnimationType animationType)
        {
            BaseQuestBunnyView bunnyView = GetBunny(bunnyType);
            
            if (bunnyView == null || bunnyView.BehaviorType != QuestBunnyBehaviorType.Default)
            {
                return;
            }

            (bunnyView as BaseActorBunnyView).PlayAnimation(animationType);
        }

        /// <summary>
        /// Null when the bunny is missing or its view does not implement IFeatureBunny.
        /// </summary>
        public IFeatureBunny GetFeatureBunny(QuestBunnyType bunnyType)
        {
            return GetBunny(bunnyType) as IFeatureBunny;
        }
    }
}
