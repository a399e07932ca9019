/*
 * Holds at most one live view each for the mayor, police chief and new-mayor bunnies. Each view is
 * instantiated lazily from a serialized prefab as a child of this object, and requests to show,
 * hide, move, jump, animate or remove a bunny are routed to it by DependencyBunnyType. Only
 * CreateBunnyWithDefaultBehavior and SpawnBunnyAtPoint instantiate views. Every other public
 * method looks the view up through GetBunny and, when that type has no instance yet, does nothing
 * or returns an already resolved promise. The mayor and new-mayor views also take a swappable
 * model GameObject: SetCurrentMayor and SetNewMayor store it and push it to an existing view, and
 * creation uses the stored model, with the mayor falling back to _defaultMayorBunny.
 */
using System;
using BoardKings.Cutscenes.Action;
using RSG;
using UnityEngine;

namespace BoardKings.DependencyBunnies
{
    public class DependencyBunniesManagerView : strange.extensions.mediation.impl.View
    {
        /// <summary>
        /// Per-call settings handed to the create and spawn paths. Clone copies each property, so
        /// the copy shares the same OnLifecycleEnded delegate as the original.
        /// </summary>
        public class BunnyParameters
        {
            public bool ShowInMingle { get; set; }
            public bool ShowOnBoard { get; set; }
            public bool StartAtPosition { get; set; }
            public Action OnLifecycleEnded { get; set; }

            public BunnyParameters Clone()
            {
                return new BunnyParameters
                {
                    ShowInMingle = ShowInMingle,
                    ShowOnBoard = ShowOnBoard,
                    StartAtPosition = StartAtPosition,
                    OnLifecycleEnded = OnLifecycleEnded
                };
            }
        }

        [SerializeField]
        private BaseDependencyBunnyView _mayorPrefab;
        [SerializeField]
        private BaseDependencyBunnyView _policeChiefPrefab;
        [SerializeField]
        private BaseDependencyBunnyView _newMayorPrefab;

        [SerializeField]
        private GameObject _defaultMayorBunny;

        /// <summary>
        /// Live instances, null until the first create or spawn call for that type. RemoveBunny
        /// destroys the GameObject without clearing these fields, and the == null checks elsewhere
        /// use Unity's object equality, which reports a destroyed view as null.
        /// </summary>
        private MayorDependencyBunnyView _mayor;
        private PoliceChiefDependencyBunnyView _policeChief;
        private NewMayorBunnyView _newMayor;

        /// <summary>
        /// Model chosen for the mayor; while null, the mayor uses _defaultMayorBunny.
        /// _newMayorModel has no fallback and is passed on even when null.
        /// </summary>
        private GameObject _currentMayor;
        private GameObject _newMayorModel;

        /// <summary>
        /// Does nothing when bunnyParameters is null. With no instance for the type, it creates one
        /// and copies the two show flags from bunnyParameters. With an existing instance,
        /// forceInitialize re-runs InitializeAsDefault with the new provider, callback and start
        /// flag. Without force, the mayor only has its model re-synced, the new mayor gets
        /// show/hide applied and is reset to default, and the police chief is left as it is.
        /// isOwnBoard is read only in the new-mayor branch.
        /// </summary>
        public void CreateBunnyWithDefaultBehavior(DependencyBunnyType dependencyBunnyType, IDependencyBunnyLocationProvider locationProvider, BunnyParameters bunnyParameters, bool isOwnBoard, bool forceInitialize = false)
        {
            if(bunnyParameters == null)
            {
                return;
            }

            switch (dependencyBunnyType)
            {
                case DependencyBunnyType.Mayor:
                    // Model for the mayor: _currentMayor if one is set, otherwise the default
                    // model.
                    GameObject bunny = _currentMayor;

                    if (bunny == null)
                    {
                        bunny = _defaultMayorBunny;
                    }

                    if (_mayor == null)
                    {
                        _mayor = CreateBunny(_mayorPrefab, locationProvider, bunnyParameters, bunny) as MayorDependencyBunnyView;
                        // The show flags are written only when the view is first created; this
                        // method does not touch them on the forced path.
                        _mayor.ShouldShowOnBoard = bunnyParameters.ShowOnBoard;
                        _mayor.ShouldShowOnMingle = bunnyParameters.ShowInMingle;
                    }
                    else if(forceInitialize)
                    {
                        _mayor.InitializeAsDefault(locationProvider, bunny, bunnyParameters.OnLifecycleEnded, bunnyParameters.StartAtPosition);
                    }
                    else
                    {
                        // Trace: with _currentMayor null, bunny is the default model, so
                        // SetCurrentMayor stores it and tells the view to switch. A second call
                        // finds the two equal and returns early.
                        SetCurrentMayor(bunny);
                    }

                    break;
                case DependencyBunnyType.NewMayor:
                    if (_newMayor == null)
                    {
                        _newMayor = CreateBunny(_newMayorPrefab, locationProvider, bunnyParameters, _newMayorModel) as NewMayorBunnyView;
                        _newMayor.ShouldShowOnBoard = bunnyParameters.ShowOnBoard;
                        _newMayor.ShouldShowOnMingle = bunnyParameters.ShowInMingle;
                    }
                    else if(forceInitialize)
                    {
                        _newMayor.InitializeAsDefault(locationProvider, _newMayorModel, bunnyParameters.OnLifecycleEnded, bunnyParameters.StartAtPosition);
                    }
                    else
                    {
                        // Unlike the first-creation branch, this one goes through
                        // SetBunnyShowHide, which also calls ToggleShowHideByBoardOwnership, so
                        // the flags take effect immediately for the given board ownership.
                        SetBunnyShowHide(DependencyBunnyType.NewMayor, bunnyParameters.ShowOnBoard, bunnyParameters.ShowInMingle, isOwnBoard);
                        _newMayor.ResetBunnyToDefault();
                    }

                    break;
                case DependencyBunnyType.PoliceChief:
                    if (_policeChief == null)
                    {
                        // The police chief has no swappable model, so CreateBunny's model argument
                        // stays at its null default.
                        _policeChief = CreateBunny(_policeChiefPrefab, locationProvider, bunnyParameters) as PoliceChiefDependencyBunnyView;
                        _policeChief.ShouldShowOnBoard = bunnyParameters.ShowOnBoard;
                        _policeChief.ShouldShowOnMingle = bunnyParameters.ShowInMingle;
                    }
                    else if(forceInitialize)
                    {
                        _policeChief.InitializeAsDefault(locationProvider, null, bunnyParameters.OnLifecycleEnded, bunnyParameters.StartAtPosition);
                    }
                    break;
            }
        }

        /// <summary>
        /// Places a bunny at an explicit position and rotation through the view's Spawn. An
        /// existing instance is reused instead of being branched on. The show flags from
        /// bunnyParameters are not applied here, so a view first created by this path keeps
        /// whatever flags it starts with.
        /// </summary>
        public void SpawnBunnyAtPoint(DependencyBunnyType dependencyBunnyType, IDependencyBunnyLocationProvider locationProvider, BunnyParameters bunnyParameters, Vector3 position, Quaternion rotation)
        {
            if (bunnyParameters == null)
            {
                return;
            }

            switch (dependencyBunnyType)
            {
                case DependencyBunnyType.Mayor:
                    if (_mayor == null)
                    {
                        _mayor = Instantiate(_mayorPrefab, transform) as MayorDependencyBunnyView;
                    }
                    // Same model choice as the create path: the current mayor model, otherwise the
                    // default one.
                    _mayor.Spawn(locationProvider, position, rotation, bunnyParameters.OnLifecycleEnded, _currentMayor ?? _defaultMayorBunny);
                    break;
                case DependencyBunnyType.NewMayor:
                    if (_newMayor == null)
                    {
                        _newMayor = Instantiate(_newMayorPrefab, transform) as NewMayorBunnyView;
                    }
                    _newMayor.Spawn(locationProvider, position, rotation, bunnyParameters.OnLifecycleEnded, _newMayorModel);
                    break;
                case DependencyBunnyType.PoliceChief:
                    if (_policeChief == null)
                    {
                        _policeChief = Instantiate(_policeChiefPrefab, transform) as PoliceChiefDependencyBunnyView;
                    }
                    _policeChief.Spawn(locationProvider, position, rotation, bunnyParameters.OnLifecycleEnded, null);
                    break;
            }
        }

        /// <summary>
        /// Stores both flags on the view, then asks the view to apply them for the given board
        /// ownership. Does nothing when that type has no instance.
        /// </summary>
        public void SetBunnyShowHide(DependencyBunnyType dependencyBunnyType, bool showOnBoard, bool showInMingle, bool isOwnBoard)
        {
            BaseDependencyBunnyView bunny = GetBunny(dependencyBunnyType);
            
            if (bunny == null)
            {
                return;
            }

            bunny.ShouldShowOnBoard = showOnBoard;
            bunny.ShouldShowOnMingle = showInMingle;
            bunny.ToggleShowHideByBoardOwnership(isOwnBoard);
        }

        public void StopBunnyMovement(DependencyBunnyType bunnyType)
        {
            BaseDependencyBunnyView bunny = GetBunny(bunnyType);
            if (bunny == null)
            {
                return;
            }

            bunny.StopAllMovement();
        }

        /// <summary>
        /// Turns off board visibility before sending the mayor back to its origin. Does nothing
        /// when no mayor view exists.
        /// </summary>
        public void ReturnMayorToTownhall()
        {
            if (_mayor != null)
            {
                _mayor.ShouldShowOnBoard = false;
                _mayor.GoBackToOrigin();
            }
        }

        /// <summary>
        /// Sends the police chief back to its origin without changing its show flags.
        /// </summary>
        public void HidePoliceRefreshOffer()
        {
            if(_policeChief != null)
            {
                _policeChief.GoBackToOrigin();
            }
        }

        public void SetDefaultMayor()
        {
            SetCurrentMayor(_defaultMayorBunny);
        }

        /// <summary>
        /// The reference comparison keeps repeated calls with the same model from calling
        /// SwitchBunny again. The model is stored even when no mayor view exists, and the create
        /// and spawn paths pick it up later.
        /// </summary>
        public void SetCurrentMayor(GameObject mayorBunny)
        {
            if (_currentMayor == mayorBunny)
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
        /// Unlike SetCurrentMayor, this has no equality check, so every call forwards the model to
        /// an existing new-mayor view.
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
        /// Starts from startingPoint when one is given, otherwise from the bunny's current
        /// transform position, and returns the view's movement promise. A missing bunny yields an
        /// already resolved promise, so chained callers continue.
        /// </summary>
        public IPromise MoveBunnyToLocation(DependencyBunnyType bunnyType, Vector3 moveLocation, Quaternion rotation, Vector3? startingPoint = null)
        {
            BaseDependencyBunnyView bunny = GetBunny(bunnyType);
            if (bunny == null)
            {
                return Promise.Resolved();
            }

            Vector3 scaledStartingPoint = startingPoint.HasValue ? startingPoint.Value : bunny.transform.position;

            return bunny.MoveBunny(scaledStartingPoint, moveLocation, rotation);
        }

        /// <summary>
        /// The destination is offset from the target bunny by bunnyDirection, rotated into the
        /// target's frame and scaled by distance, and the mover is turned to face the target.
        /// Example: with the target at (0,0,0) with identity rotation, bunnyDirection (0,0,1) and
        /// distance 2, moveLocation is (0,0,2) and moveVector is (0,0,-2), so the mover faces back
        /// toward the target. If both types are the same or the target is missing, the promise
        /// resolves immediately.
        /// </summary>
        public IPromise MoveBunnyToBunny(DependencyBunnyType bunnyType, DependencyBunnyType toBunnyType, Vector3 bunnyDirection, float distance, Vector3? startingPoint = null)
        {
            if(bunnyType == toBunnyType)
            {
                return Promise.Resolved();
            }

            BaseDependencyBunnyView toBunny = GetBunny(toBunnyType);
            if(toBunny == null)
            {
                return Promise.Resolved();
            }

            Vector3 destination = toBunny.transform.position;
            Vector3 toOffset = toBunny.transform.rotation * bunnyDirection * distance;
            Vector3 moveLocation = destination + toOffset;

            Vector3 moveVector = destination - moveLocation;

            Quaternion rotation = Quaternion.LookRotation(moveVector);

            return MoveBunnyToLocation(bunnyType, moveLocation, rotation, startingPoint);
        }

        /// <summary>
        /// Only the rotation's forward axis is used; it becomes the jump direction passed to
        /// JumpBunny. A null jumpDuration is passed to the view unchanged.
        /// </summary>
        public IPromise JumpBunnyToLocation(DependencyBunnyType bunnyType, Vector3 jumpLocation, Quaternion rotation, float? jumpDuration = null, Vector3? startingPoint = null)
        {
            BaseDependencyBunnyView bunny = GetBunny(bunnyType);
            if(bunny == null)
            {
                return Promise.Resolved();
            }
            Vector3 jumpDirection = rotation * Vector3.forward;
            Vector3 scaledStartingPoint = startingPoint.HasValue ? startingPoint.Value : bunny.transform.position;
            return bunny.JumpBunny(scaledStartingPoint, jumpLocation, jumpDirection, jumpDuration);
        }

        /// <summary>
        /// Uses the same destination and facing calculation as MoveBunnyToBunny, but ends in a jump
        /// rather than a walk.
        /// </summary>
        public IPromise JumpBunnyToBunny(DependencyBunnyType bunnyType, DependencyBunnyType toBunnyType, Vector3 bunnyDirection, float distance, float? jumpDuration = null, Vector3? startingPoint = null)
        {
            if(bunnyType == toBunnyType)
            {
                return Promise.Resolved();
            }

            BaseDependencyBunnyView toBunny = GetBunny(toBunnyType);
            if(toBunny == null)
            {
                return Promise.Resolved();
            }

            Vector3 destination = toBunny.transform.position;
            Vector3 toOffset = toBunny.transform.rotation * bunnyDirection * distance;
            Vector3 jumpLocation = destination + toOffset;

            Vector3 jumpVector = destination - jumpLocation;

            Quaternion rotation = Quaternion.LookRotation(jumpVector);

            return JumpBunnyToLocation(bunnyType, jumpLocation, rotation, jumpDuration, startingPoint);
        }

        /// <summary>
        /// Maps a type to its field. Any other enum value returns null, which every caller treats
        /// as having no bunny.
        /// </summary>
        private BaseDependencyBunnyView GetBunny(DependencyBunnyType dependencyBunnyType)
        {
            switch (dependencyBunnyType)
            {
                case DependencyBunnyType.Mayor:
                    return _mayor;
                case DependencyBunnyType.NewMayor:
                    return _newMayor;
                case DependencyBunnyType.PoliceChief:
                    return _policeChief;
            }

            return null;
        }

        /// <summary>
        /// Instantiates the prefab as a child of this transform and initialises it with the
        /// parameters' callback and start flag. The show flags are left for the caller to set.
        /// </summary>
        private BaseDependencyBunnyView CreateBunny(BaseDependencyBunnyView bunnyPrefab, IDependencyBunnyLocationProvider locationProvider, BunnyParameters bunnyParameters, GameObject bunny = null)
        {
            BaseDependencyBunnyView dependencyBunny = Instantiate(bunnyPrefab, transform);
            dependencyBunny.InitializeAsDefault(locationProvider, bunny, bunnyParameters.OnLifecycleEnded, bunnyParameters.StartAtPosition);

            return dependencyBunny;
        }

        /// <summary>
        /// Destroys the bunny's GameObject but leaves the field pointing at the destroyed view.
        /// </summary>
        public void RemoveBunny(DependencyBunnyType bunnyType)
        {
            BaseDependencyBunnyView bunny = GetBunny(bunnyType);
            if (bunny == null)
            {
                return;
            }
            Destroy(bunny.gameObject);
        }

        /// <summary>
        /// Returns the view's BunnyTransform, not its own transform, or null when that type has no
        /// instance.
        /// </summary>
        public Transform GetBunnyTransform(DependencyBunnyType bunnyType)
        {
            BaseDependencyBunnyView bunny = GetBunny(bunnyType);
            return bunny != null ? bunny.BunnyTransform : null;
        }

        public void AnimateBunny(DependencyBunnyType bunnyType, BunnyAnimationType animationType)
        {
            BaseDependencyBunnyView bunny = GetBunny(bunnyType);
            if (bunny == null)
            {
                return;
            }

            bunny.PlayAnimation(animationType);
        }
    }
}
