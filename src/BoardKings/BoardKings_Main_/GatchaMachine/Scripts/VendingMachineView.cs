/*
 * Drives a gacha vending machine scene: it keeps a three-dimensional matrix of hanging boxes keyed
 * by slot (x and y pick a column on the front wall, z is depth with 0 at the front), drops the
 * front box of a tapped column into a pile of fallen boxes, and lets a fallen box be tapped to be
 * opened. Taps only dispatch signals; listeners then call DropBox or StartOpenBoxSequence to act
 * on them. The hanging matrix and the fallen list are shared by every method that moves boxes.
 * StartOpenBoxSequence stores per-open state that the later animation callbacks OnStartOpenBox and
 * OnStopIdleAnimation read, so it must run before them. SetHangingBoxes must run before any tap
 * handling, because the slot lookups index the matrix directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BoardKings.Audio.SFX;
using BoardKings.Economy;
using BoardKings.Game.DisplayManager;
using BoardKings.GameCamera;
using BoardKings.Logs;
using BoardKings.Player;
using BoardKings.Utils;
using BoardKings.Utils.Animation;
using BoardKings.Utils.DelayDispatch;
using BoardKings.Themes.Data;
using MideRel.Logs;
using RSG;
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace BoardKings.Gatcha
{
    public class VendingMachineView : View, IVendingMachineBoxDelegate
    {
        /// <summary>
        /// World-space distance a dropped box is pushed along its own forward axis after leaving
        /// its pivot, so it starts falling clear of the hanging rows.
        /// </summary>
        private const float BOX_PRE_FALL_MOVEMENT_DISTANCE = 0.1f;

        /// <summary>
        /// Layer that OnBoxOpenerClick raycasts against to find where the player tapped on the
        /// fallen-box area.
        /// </summary>
        private const string BOX_OPENER_PANEL_LAYER_NAME = "Raycast";
        private const float RAYCAST_RANGE = 1000f;
        /// <summary>
        /// A fallen box counts as tapped only if its position lies closer than this to the raycast
        /// hit point.
        /// </summary>
        private const float OPEN_BOX_MAX_TAP_DISTANCE = 0.25f;
        /// <summary>
        /// Hours, minutes and seconds, each padded to two digits.
        /// </summary>
        private const string TICKER_TEXT_FORMAT = "NEXT BUNDLE IN {0:00}:{1:00}:{2:00}";
        /// <summary>
        /// Hanging boxes get a random yaw within plus or minus this many degrees and a local x
        /// offset within plus or minus the next value, so rows do not look identical.
        /// </summary>
        private const float HANGING_BOX_RANDOM_ROTATION_OFFSET = 10f;
        private const float HANGING_BOX_RANDOM_POSITION_OFFSET = 0.007f;

        /// <summary>
        /// Radius of the sphere cast in OnBoxButtonClicked that checks whether a button tap
        /// actually landed on a fallen box.
        /// </summary>
        [SerializeField]
        private float _sphereCastSize = 0.05f;

        private readonly int ANIMATION_OPEN_HASH = Animator.StringToHash("Open");

        // Vending Machine Objects References
        [SerializeField]
        private Animator _animator;
        [SerializeField]
        private GameObject _highPolyRoot;
        [SerializeField]
        private GameObject _lowPolyRoot;
        [SerializeField]
        private GameObject _boxRoot;
        [SerializeField]
        private Transform _firstCameraAnchor;
        [SerializeField]
        private Transform _secondCameraAnchor;

        // Hanging Boxes
        [SerializeField]
        private Transform[] _boxPivots;
        /// <summary>
        /// Parent for slots whose index is past the end of _boxPivots; Awake deactivates it, so
        /// boxes registered there stay hidden.
        /// </summary>
        [SerializeField]
        private Transform _excessPivot;
        /// <summary>
        /// Columns and rows of one depth layer; x * y slots form the front wall, and the depth
        /// comes from the total box count.
        /// </summary>
        [SerializeField]
        private Vector2 _boxesMatrixDimensions;
        [SerializeField]
        private GameObject _boxPrefab;
        [SerializeField]
        private Transform _fallenBoxesRoot;
        [SerializeField]
        private Canvas _boxesCanvas;
        [SerializeField]
        private BaseRaycaster _raycaster;
        [SerializeField]
        private Text _unopenedBoxesCounterText;
        [SerializeField]
        private Text _refreshTickerText;
        /// <summary>
        /// Tag i shows the price of front-wall slot i, in the same order as GetFrontWall.
        /// </summary>
        [SerializeField]
        private VendingMachinePriceText[] _buttonPriceTags;

        // Box Open Animation
        [SerializeField]
        private GameObject _boxOpenFx;
        [SerializeField]
        private Animator _boxOpenBackgroundAnimator;
        [SerializeField]
        private SpriteRenderer _boxOpenBackgroundLogo;
        [SerializeField]
        private Animator _boxOpenUtilityBackgroundAnimator;
        [SerializeField]
        private Text _boxOpenUtilityText;
        [SerializeField]
        private Text _bunniesToUnlockAmountText;
        [SerializeField]
        private GameObject _completeSetGameObject;
        [SerializeField]
        private Animator _completeSetAnimator;
        [SerializeField]
        private GameObject _boxOpenRarirty;
        [SerializeField]
        private Animator _boxOpenRarirtyAnimator;

        /// <summary>
        /// Carries the front box of the tapped column together with the button index that was
        /// pressed.
        /// </summary>
        public readonly Signal<VendingMachineBox, int> OnHangingBoxTapped = new Signal<VendingMachineBox, int>();
        public readonly Signal<VendingMachineBox> OnFallenBoxTapped = new Signal<VendingMachineBox>();
        public readonly Signal<GatchaContentsData> OnBoxOpenAnimationFinishedSignal = new Signal<GatchaContentsData>();
        public readonly Signal StartCompletSetSignal = new Signal();
        public readonly Signal CompletSetUnlockAvatarSignal = new Signal();
        public readonly Signal OnCompletSetEnterIdleStateSignal = new Signal();

        [Inject]
        public IBKLoggingService BKLoggingService { get; private set; }

        [Inject]
        public ISFXManager SFXManager { get; private set; }

        [SerializeField]
        private Collider _raycastCollider;

        private VendingMachineViewState _viewState;

        /// <summary>
        /// Empty slots stay as keys with a null value, because the line lookups index the
        /// dictionary directly and would throw on a missing key.
        /// </summary>
        private Dictionary<Vector3, VendingMachineBox> _hangingBoxesMatrix = new Dictionary<Vector3, VendingMachineBox>();
        /// <summary>
        /// Boxes dropped but not yet opened; its count feeds the unopened counter.
        /// </summary>
        private readonly List<VendingMachineBox> _fallenBoxes = new List<VendingMachineBox>();

        private BasicAnimationState _animationBehaviour;
        private BasicAnimationState _boxOpenRegularBackgroundAnimationBehaviour;

        private VendingMachineCompleteSetData _completeSetData;
        private string _diceName;
        /// <summary>
        /// Null when the opened contents hold no avatar, which skips the rarity effect in the
        /// animation callbacks.
        /// </summary>
        private IdolRarityType? _avatarRarirty;
        private bool _isUtilityBox;
        private GatchaContentsData _gatchaContentsData;

        /// <summary>
        /// Interaction is switched by enabling or disabling the UI raycaster, so while it is
        /// disabled no pointer events reach the buttons.
        /// </summary>
        public bool InteractionDisabled
        {
            get => !_raycaster.enabled;
            set
            {
                _raycaster.enabled = !value;
            }
        }

        [Inject]
        public IRootCameraController RootCameraController { get; private set; }

        /// <summary>
        /// Counts only occupied slots; the matrix also holds keys for empty ones.
        /// </summary>
        public int HangingBoxesCount
        {
            get { return _hangingBoxesMatrix.Count(box => box.Value != null); }
        }

        [Inject]
        public IDelayedDispatcher DelayedDispatcher { get; private set; }

        [Inject]
        public IDisplayManager DisplayManager { get; private set; }

        public Vector3 FirstCameraWorldAnchor
        {
            get { return _firstCameraAnchor.position; }
        }

        public Vector3 FirstCameraWorldLookAt
        {
            // Look-at target one unit along the anchor's forward direction.
            get { return _firstCameraAnchor.position + _firstCameraAnchor.forward; }
        }

        public Vector3 SecondCameraWorldAnchor
        {
            get { return _secondCameraAnchor.position; }
        }

        public Vector3 SecondCameraWorldLookAt
        {
            get
            {
                return _secondCameraAnchor.position + _secondCameraAnchor.forward;
            }
        }

        public int CurrentFallenBoxesAmount
        {
            get { return _fallenBoxes.Count; }
        }

        private BKResource _firstBoxStatePrice;

        public BKResource FirstBoxStatePrice
        {
            get
            {
                return _firstBoxStatePrice;
            }
            // Setting the price refreshes every front-wall tag at once.
            set
            {
                _firstBoxStatePrice = value;
                UpdatePriceTags();
            }
        }

        /// <summary>
        /// Changing this flag alone does not refresh the tags; it takes effect on the next
        /// UpdatePriceTags, such as the one run by the FirstBoxStatePrice setter or by
        /// AttachAndRegisterBox.
        /// </summary>
        public bool IsFirstBoxState { get; set; }

        public VendingMachineViewState ViewState
        {
            get
            {
                return _viewState;
            }
            // Hides all three roots and then shows only the one mapped to the new state; a value
            // outside the three mapped states throws from the dictionary indexer.
            set
            {
                _highPolyRoot.SetActive(false);
                _lowPolyRoot.SetActive(false);
                _boxRoot.SetActive(false);

                Dictionary<VendingMachineViewState, GameObject> viewsObjectDictionary = new Dictionary<VendingMachineViewState, GameObject>
                {
                    { VendingMachineViewState.Box, _boxRoot },
                    { VendingMachineViewState.HighPoly, _highPolyRoot },
                    { VendingMachineViewState.LowPoly, _lowPolyRoot }
                };

                viewsObjectDictionary[value].SetActive(true);
                _viewState = value;
            }
        }

        static readonly int BoxOpenBackgroundAnimationStateOpen = Animator.StringToHash("Open");
        static readonly int BoxOpenBackgroundAnimationTriggerStopIdle = Animator.StringToHash("Stop_Idle");
        static readonly int BoxOpenBackgroundAnimationStateClose = Animator.StringToHash("Close");
        static readonly int BoxOpenBackgroundAnimationStateCompleteSetDone = Animator.StringToHash("CompleteSetDone");
        static readonly int AnimationBoolisCompleteSet = Animator.StringToHash("isCompleteSet");

        static readonly int CompletSetAnimationStateIdle = Animator.StringToHash("Idle");
        static readonly int CompletSetAnimationTriggerStopIdle = Animator.StringToHash("Stop_Idle");
        static readonly int CompletSetAnimationStateClose = Animator.StringToHash("Close");

        static readonly int _boxOpenRarirtyAnimatorChoseType = Animator.StringToHash("Avatar Type");
        static readonly int _boxOpenRarirtyAnimatorStartOut = Animator.StringToHash("Start out");
        static readonly int _boxOpenRarirtyAnimationOutState = Animator.StringToHash("VM_Out_FX");

        static readonly int _boxOpenUtilityLogoCoins = Animator.StringToHash("coins");
        static readonly int _boxOpenUtilityLogoDices = Animator.StringToHash("dice");
        static readonly int _boxOpenUtilityLogoCop = Animator.StringToHash("cop");

        /// <summary>
        /// Starts in the low-poly state with the close-up canvas hidden, and caches the state
        /// behaviours whose exit promises later mark the end of animations.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            ViewState = VendingMachineViewState.LowPoly;
            _excessPivot.gameObject.SetActive(false);
            _animationBehaviour = _animator.GetBehaviour<BasicAnimationState>();
            _boxOpenRegularBackgroundAnimationBehaviour = _boxOpenBackgroundAnimator.GetBehaviour<BasicAnimationState>();

            SetCloseUpState(false);
        }

        public void Initialize()
        {
            // The world-space box canvas renders through the effects camera; RootCameraController
            // is injected, so this needs injection to have run first.
            _boxesCanvas.worldCamera = RootCameraController.Camera3DEffects;
        }

        public void SetBunniesToUnlockAmount(int amount)
        {
            _bunniesToUnlockAmountText.text = amount.ToString();
        }

        /// <summary>
        /// Plays the container opening and switches the animator off again once the Open state
        /// exits; the boxes canvas is shown right away.
        /// </summary>
        public void StartOpenVendingContainerBox()
        {
            _animator.enabled = true;
            _animator.SetTrigger(ANIMATION_OPEN_HASH);
            _animationBehaviour.GetExitPromise(ANIMATION_OPEN_HASH).Then(OnOpenVendingContainerBoxDone);

            SetCloseUpState(true);
        }

        /// <summary>
        /// In close-up the boxes canvas is visible and the collider that IsRaycastHitMine tests
        /// against is hidden, and the reverse outside close-up.
        /// </summary>
        public void SetCloseUpState(bool isCloseUp)
        {
            _boxesCanvas.gameObject.SetActive(isCloseUp);
            _raycastCollider.gameObject.SetActive(!isCloseUp);
        }

        public void SoundLidFall()
        {
            SFXManager.Play("LidFall");
        }

        public void SoundShake()
        {
            SFXManager.Play("BigBoxShake");
        }

        private void OnOpenVendingContainerBoxDone()
        {
            _animator.enabled = false;
        }

        /// <summary>
        /// Only destroys the objects and leaves the dictionary as it is; SetHangingBoxes then
        /// overwrites every slot it registers.
        /// </summary>
        private void ClearHangingBoxes()
        {
            foreach (VendingMachineBox hangingBox in _hangingBoxesMatrix.Values.Where(box => box != null))
            {
                Destroy(hangingBox.gameObject);
            }
        }

        public void ClearFallenBoxes()
        {
            foreach (VendingMachineBox fallenBox in _fallenBoxes.Where(box => box != null))
            {
                Destroy(fallenBox.gameObject);
            }

            _fallenBoxes.Clear();
        }

        public void UpdateUnopenedBoxesCounter() 
        {
            _unopenedBoxesCounterText.text = CurrentFallenBoxesAmount.ToString();
        }

        /// <summary>
        /// If the sphere cast from the pointer hits anything under the fallen-box root, the tap
        /// belongs to a fallen box and the button is ignored. Otherwise the button index is turned
        /// into its column and the frontmost occupied slot in that column is reported, so pressing
        /// a button whose front slot is empty still drops the next box in that line.
        /// </summary>
        public void OnBoxButtonClicked(int index)
        {
            var hits = Physics.SphereCastAll(Camera.main.ScreenPointToRay(Input.mousePosition), _sphereCastSize);
            bool validClick = hits.Any(hit => hit.collider.transform.IsChildOf(_fallenBoxesRoot));
            if (validClick)
            {
                return;
            }

            var tappedBoxSlot = VendingMachineUtils.IndexToSlot(index, _boxesMatrixDimensions);
            var nonEmptySlotsInLine = GetNonEmptySlotsInLine(tappedBoxSlot);
            if (!nonEmptySlotsInLine.Any())
            {
                return; // no box in the line to drop
            }

            var firstBoxSlot = nonEmptySlotsInLine.First();
            VendingMachineBox boxToDrop = _hangingBoxesMatrix[firstBoxSlot];
            if (boxToDrop != null)
            {
                OnHangingBoxTapped.Dispatch(boxToDrop, index);
            }
        }

        /// <summary>
        /// Zeroing the local pose first snaps the box onto its pivot, which removes the random
        /// jitter. Setting parent keeps that world pose, and the box is then nudged forward before
        /// physics takes over.
        /// </summary>
        public void DropBox(VendingMachineBox boxToDrop)
        {
            boxToDrop.transform.localPosition = Vector3.zero;
            boxToDrop.transform.localRotation = Quaternion.identity;
            boxToDrop.transform.parent = _fallenBoxesRoot;
            boxToDrop.transform.position += boxToDrop.transform.forward * BOX_PRE_FALL_MOVEMENT_DISTANCE;
            // Looks the slot up by value, so the box must still be hanging here; an unknown box
            // makes First throw.
            _hangingBoxesMatrix[GetHangingBoxSlot(boxToDrop)] = null;

            _fallenBoxes.Add(boxToDrop);
            boxToDrop.PhysicsEnabled = true;

            // Refills the front slot that was just emptied by pulling the rest of the line
            // forward.
            AlignBoxesToFront();
            SFXManager.Play("BoxVend");
        }

        private Vector3 GetHangingBoxSlot(VendingMachineBox box)
        {
            return _hangingBoxesMatrix.First(pair => pair.Value == box).Key;
        }

        /// <summary>
        /// The number of layers is the total slot count divided by the slots per layer. For
        /// example, with 3 x 2 dimensions and 18 registered slots there are 6 per layer and 3
        /// layers, so (x, y, 0), (x, y, 1) and (x, y, 2) are checked and the occupied ones are
        /// returned front first. Integer division drops a partial layer, and every checked key must
        /// exist. Callers that pass a Vector3 slot lose its z.
        /// </summary>
        private List<Vector3> GetNonEmptySlotsInLine(Vector2 line)
        {
            var boxesCount = _hangingBoxesMatrix.Values.Count;
            var maxBoxesPerLine = (int)(_boxesMatrixDimensions.x * _boxesMatrixDimensions.y);
            var layersCount = boxesCount / maxBoxesPerLine;
            IEnumerable<int> lineLayers = Enumerable.Range(0, layersCount);
            var slotsEnumerator = from z in lineLayers
                                  select new
                                  {
                                      slot = new Vector3(line.x, line.y, z)
                                  }
                                      into a
                                      where _hangingBoxesMatrix[a.slot] != null
                                      orderby a.slot.z
                                      select a.slot;

            return slotsEnumerator.ToList();
        }

        public bool IsRaycastHitMine(RaycastHit hit)
        {
            return hit.transform == _raycastCollider.transform;
        }

        /// <summary>
        /// Moves the box to z - 1 and empties its old slot, overwriting whatever was at z - 1.
        /// Callers therefore have to move boxes front to back, so each target is already free.
        /// </summary>
        public void MoveBoxOneSlotForward(Vector3 slotToMove)
        {
            if (slotToMove.z == 0)
            {
                return; // this is the front slot
            }

            VendingMachineBox boxToMove = _hangingBoxesMatrix[slotToMove];
            _hangingBoxesMatrix[slotToMove] = null;
            Vector3 newSlot = new Vector3(slotToMove.x, slotToMove.y, slotToMove.z - 1);
            AttachAndRegisterBox(boxToMove, newSlot);
        }

        /// <summary>
        /// Only slots whose index is below the pivot count are visible; the rest go to the hidden
        /// excess pivot. A null box just registers the slot as empty. Every call refreshes the
        /// price tags.
        /// </summary>
        public void AttachAndRegisterBox(VendingMachineBox box, Vector3 slot)
        {
            var index = VendingMachineUtils.SlotToIndex(slot, _boxesMatrixDimensions);
            Transform boxPivot;
            if (index < _boxPivots.Length)
            {
                boxPivot = _boxPivots[index];
            }
            else
            {
                boxPivot = _excessPivot;
            }

            if (box != null)
            {
                box.transform.SetParent(boxPivot, worldPositionStays: false);
            }

            _hangingBoxesMatrix[slot] = box;

            UpdatePriceTags();
        }

        /// <summary>
        /// Raycasts only against the opener layer, then picks the fallen box nearest to the hit
        /// point within the tap distance. For example, boxes 0.1 and 0.2 away give the 0.1 one, and
        /// a box 0.3 away is never chosen.
        /// </summary>
        public void OnBoxOpenerClick()
        {
            if (InteractionDisabled)
            {
                return;
            }

            Vector3 mousePosition = Input.mousePosition;
            var ray = Camera.main.ScreenPointToRay(mousePosition);

            RaycastHit hit;
            if (!Physics.Raycast(ray, out hit, RAYCAST_RANGE, LayerMask.GetMask(BOX_OPENER_PANEL_LAYER_NAME)))
            {
                return;
            }

            // This query is deferred and is evaluated again by both FirstOrDefault and First.
            var closestBox = from box in _fallenBoxes
                             select new
                             {
                                 box = box,
                                 distance = Vector3.Distance(box.transform.position, hit.point)
                             } into a
                             where a.distance < OPEN_BOX_MAX_TAP_DISTANCE
                             orderby a.distance
                             select a.box;

            if (closestBox.FirstOrDefault() != null)
            {
                OnFallenBoxTapped.Dispatch(closestBox.First());
            }
        }

        /// <summary>
        /// Stores the box type, rarity and complete-set data that the box later reads through this
        /// delegate's callbacks, blocks further taps, and takes the box out of the fallen pile with
        /// physics frozen. A duplicate result runs the duplicate sequence with both avatars;
        /// otherwise the single sequence runs with the complete-set data.
        /// </summary>
        public IPromise StartOpenBoxSequence(VendingMachineBox box, GameObject currentAvatar, GameObject resultAvatar, GatchaContentsData gatchaContentsData, Sprite themeLogo, bool isDuplicate, VendingMachineCompleteSetData completeSetData)
        {
            _completeSetData = completeSetData;
            _avatarRarirty = gatchaContentsData.Avatar == null ? (IdolRarityType?)null : gatchaContentsData.Avatar.Rarity;
            _isUtilityBox = box.Definition.GatchaData.BoxType == GatchaBoxType.Utility;
            _gatchaContentsData = gatchaContentsData;

            InteractionDisabled = true;
            box.PhysicsEnabled = false;
            _fallenBoxes.Remove(box);

            if (_isUtilityBox)
            {
                box.BoxInstance.GetComponent<VendingMachineUtilityBox>().InitilizeUtilityBoxType(gatchaContentsData);
            }

            if (themeLogo == null)
            {
                GameObjectUtils.SafeSetActive(_boxOpenBackgroundLogo.gameObject, false);
            }
            else
            {
                _boxOpenBackgroundLogo.sprite = themeLogo;
                GameObjectUtils.SafeSetActive(_boxOpenBackgroundLogo.gameObject, true);
            }

            IPromise promise = null;
            if (isDuplicate)
            {
                promise = box.StartDuplicateOpenSequence(DelayedDispatcher, DisplayManager, this, currentAvatar, resultAvatar, gatchaContentsData);
            }
            else
            {
                promise = box.StartSingleOpenSequence(DelayedDispatcher, DisplayManager, this, resultAvatar, gatchaContentsData, completeSetData);
            }

            // The box is destroyed and the finished signal is dispatched whether the sequence
            // resolves or throws, so listeners are always told the open ended.
            return promise
                .Then(() => OnBoxOpenAnimationFinished(box, gatchaContentsData))
                .Catch(exception =>
                {
                    JellyLogger.Log("Open Animation Exception " + exception, LogLevelType.Exception);
                    OnBoxOpenAnimationFinished(box, gatchaContentsData);
                });
        }

        /// <summary>
        /// Utility boxes use their own background and skip everything below. For other boxes the
        /// complete-set flag is set before Open plays so the animator can branch on it. The rarity
        /// parameter is the enum value plus one, so value 0 is sent as 1.
        /// </summary>
        public void OnStartOpenBox()
        {
            if (_isUtilityBox)
            {
                OnStartOpenUtilityBox();
                return;
            }

            _boxOpenBackgroundAnimator.SetBool(AnimationBoolisCompleteSet, _completeSetData != null);
            _boxOpenFx.SetActive(true);
            _boxOpenBackgroundAnimator.Play(BoxOpenBackgroundAnimationStateOpen);

            if (!_avatarRarirty.HasValue)
            {
                return;
            }

            _boxOpenRarirty.SetActive(true);
            _boxOpenRarirtyAnimator.SetInteger(_boxOpenRarirtyAnimatorChoseType, (int)_avatarRarirty.Value + 1);
        }

        /// <summary>
        /// Item types other than these three leave the utility background and text unchanged.
        /// </summary>
        private void OnStartOpenUtilityBox()
        {
            switch (_gatchaContentsData.ItemType)
            {
                case PurchaseItemType.Keys:
                    _boxOpenUtilityBackgroundAnimator.SetTrigger(_boxOpenUtilityLogoCoins);
                    _boxOpenUtilityText.text = StringFormattingUtils.GetCommaCurrency(_gatchaContentsData.Amount);
                    break;
                case PurchaseItemType.Energy:
                    _boxOpenUtilityBackgroundAnimator.SetTrigger(_boxOpenUtilityLogoDices);
                    _boxOpenUtilityText.text = _gatchaContentsData.Amount.ToString();
                    break;
                case PurchaseItemType.Cop:
                    _boxOpenUtilityBackgroundAnimator.SetTrigger(_boxOpenUtilityLogoCop);
                    _boxOpenUtilityText.text = "1";
                    break;
            }
        }

        /// <summary>
        /// The logo sprite is cleared only after the background's Close state exits, and the rarity
        /// effect is deactivated only after its out state exits, so neither vanishes mid-animation.
        /// </summary>
        public void OnStopIdleAnimation()
        {
            if (_isUtilityBox)
            {
                _boxOpenUtilityBackgroundAnimator.SetTrigger(BoxOpenBackgroundAnimationTriggerStopIdle);
                return;
            }

            _boxOpenFx.SetActive(false);
            _boxOpenBackgroundAnimator.SetTrigger(BoxOpenBackgroundAnimationTriggerStopIdle);
            _boxOpenRegularBackgroundAnimationBehaviour.GetExitPromise(BoxOpenBackgroundAnimationStateClose).Then(() =>
            {
                _boxOpenBackgroundLogo.sprite = null;
            });

            if (!_avatarRarirty.HasValue)
            {
                return;
            }

            _boxOpenRarirtyAnimator.SetTrigger(_boxOpenRarirtyAnimatorStartOut);
            _boxOpenRarirtyAnimator.GetBehaviour<BasicAnimationState>().GetExitPromise(_boxOpenRarirtyAnimationOutState).Then(() =>
            {
                _boxOpenRarirty.SetActive(false);
            });
        }

        public void CompletSetUnlockAvatar()
        {
            CompletSetUnlockAvatarSignal.Dispatch();
        }

        /// <summary>
        /// The box is destroyed before listeners receive the contents.
        /// </summary>
        private void OnBoxOpenAnimationFinished(VendingMachineBox box, GatchaContentsData gatchaContentsData)
        {
            Destroy(box.gameObject);
            OnBoxOpenAnimationFinishedSignal.Dispatch(gatchaContentsData);
        }

        /// <summary>
        /// Null is ignored, and the box is destroyed even when it is not in the fallen list.
        /// </summary>
        public void DestroyFallenBox(VendingMachineBox box)
        {
            if (box == null)
            {
                return;
            }

            if (_fallenBoxes.Contains(box))
            {
                _fallenBoxes.Remove(box);
            }

            Destroy(box.gameObject);
        }

        /// <summary>
        /// Entry i goes to the slot for index i. Null entries still register an empty slot, so
        /// every key exists for later lookups. Boxes are packed to the front before each box
        /// records its OriginalSlot, so the recorded slots are the packed ones.
        /// </summary>
        public void SetHangingBoxes(List<VendingMachineBoxDefinition> gatchas)
        {
            ClearHangingBoxes();

            for (int i = 0; i < gatchas.Count; i++)
            {
                var gatcha = gatchas.ElementAt(i);

                VendingMachineBox box = null;
                if (gatcha != null)
                {
                    box = Instantiate(_boxPrefab).GetComponent<VendingMachineBox>();

                    VendingMachineBoxPrefabMetadata prefabMetadata = gatcha.BoxObject.GetComponent<VendingMachineBoxPrefabMetadata>();
                    box.Definition = gatcha;
                    box.LoadContent(gatcha.BoxObject, prefabMetadata);
                    box.InitializeMembers(SFXManager);
                    box.name = "Box " + i;
                    box.PhysicsEnabled = false;
                    box.transform.localRotation =
                        Quaternion.Euler(0f, UnityEngine.Random.Range(-HANGING_BOX_RANDOM_ROTATION_OFFSET, HANGING_BOX_RANDOM_ROTATION_OFFSET), 0f);
                    box.transform.localPosition =
                        new Vector3(UnityEngine.Random.Range(-HANGING_BOX_RANDOM_POSITION_OFFSET, HANGING_BOX_RANDOM_POSITION_OFFSET), 0f, 0f);
                }

                AttachAndRegisterBox(box, VendingMachineUtils.IndexToSlot(i, _boxesMatrixDimensions));
            }

            AlignBoxesToFront();
            SetBoxesOriginalPosition();
        }

        /// <summary>
        /// For every empty front slot whose line still holds boxes, the line is shifted forward one
        /// step at a time. For example, a line holding a single box at z = 2 needs two shifts
        /// before z = 0 is filled. Each shift moves the frontmost box one step closer, so the loop
        /// ends.
        /// </summary>
        public void AlignBoxesToFront()
        {
            List<Vector3> frontWall = GetFrontWall();
            var frontSlotsEmpty = frontWall.Where(slot => _hangingBoxesMatrix[slot] == null);
            var linesToMove = frontSlotsEmpty.Where(slot => GetNonEmptySlotsInLine(slot).Any());

            foreach (var line in linesToMove)
            {
                while (_hangingBoxesMatrix[line] == null) // keep moving the line until there's a box on the front slot
                {
                    MoveLineBack(line);
                }
            }
        }

        public void SetBoxesOriginalPosition()
        {
            foreach (var box in _hangingBoxesMatrix)
            {
                if (box.Value == null)
                {
                    continue;
                }

                box.Value.OriginalSlot = box.Key;
            }
        }

        private void MoveLineBack(Vector2 line)
        {
            // Ascending z moves the frontmost box first, freeing each slot just before the next
            // box moves into it.
            var boxesInLine = from slot in GetNonEmptySlotsInLine(line)
                              orderby slot.z
                              select slot;
            foreach (var slot in boxesInLine)
            {
                MoveBoxOneSlotForward(slot);
            }
        }

        private List<Vector3> GetFrontWall()
        {
            // The first x * y indices, which the rest of the class treats as the front layer of
            // the matrix.
            int maxFrontWallSlots = (int)(_boxesMatrixDimensions.x * _boxesMatrixDimensions.y);
            var frontWallSlots = from index in Enumerable.Range(0, maxFrontWallSlots)
                                 select VendingMachineUtils.IndexToSlot(index, _boxesMatrixDimensions);

            return frontWallSlots.ToList();
        }

        public void UpdateTickerText(TimeSpan timeToNextRefresh)
        {
            // The hours come from TotalHours, so times over a day keep counting instead of
            // wrapping; 1 day 2 h 5 m 9 s shows as 26:05:09.
            timeToNextRefresh = TimeSpan.FromTicks(Math.Max(timeToNextRefresh.Ticks, 0)); // clamp min value to zero
            _refreshTickerText.text = string.Format(TICKER_TEXT_FORMAT, (int)timeToNextRefresh.TotalHours,
                                                                        timeToNextRefresh.Minutes,
                                                                        timeToNextRefresh.Seconds);
        }

        private void UpdatePriceTags()
        {
            var frontWall = GetFrontWall();
            // There must be no more tags than front-wall slots, or frontWall[i] is out of range.
            for (int i = 0; i < _buttonPriceTags.Length; i++)
            {
                var priceTag = _buttonPriceTags[i];
                var slot = frontWall[i];

                // ContainsKey is needed because this runs while SetHangingBoxes is still
                // registering slots one by one.
                bool validSlot = _hangingBoxesMatrix.ContainsKey(slot) && _hangingBoxesMatrix[slot] != null;
                if (validSlot)
                {
                    priceTag.gameObject.SetActive(true);
                    var definition = _hangingBoxesMatrix[slot].Definition;
                    // In the first-box state every visible tag shows the single first-box price
                    // instead of the box definition's price.
                    int price = IsFirstBoxState ? FirstBoxStatePrice.PremiumCurrency : definition.GatchaData.Price.PremiumCurrency;
                    priceTag.SetPrice(price);
                }
                else
                {
                    priceTag.gameObject.SetActive(false);
                }
            }
        }

        public void StartCompletSetAnimation()
        {
            _completeSetGameObject.SetActive(true);
        }

        public void ApplyCompleteSetDiceSkin(IDiceSkinAssets playerSkin, string diceName)
        {
            // Kept so ClearCompleteSetDiceSkin removes the same skin that was applied.
            _diceName = diceName;
            ThemeUtils.ChangeDiceSkin(_completeSetGameObject, playerSkin, diceName);
            ThemeUtils.ChangeDiceParticleSkin(_completeSetGameObject, playerSkin, diceName);
        }

        private void ClearCompleteSetDiceSkin()
        {
            ThemeUtils.CleanDiceSkin(_completeSetGameObject, _diceName);
            ThemeUtils.CleanDiceParticleSkin(_completeSetGameObject, _diceName);
        }

        public void OnCompleteSetUIClosed()
        {
            // The exit callback is registered before the trigger fires, so when Close finishes the
            // set object is hidden and its dice skin is cleaned; the background animator is also
            // told the complete set is done.
            var _completeSetStateMachineBehavior = _completeSetAnimator.GetBehaviour<BasicAnimationState>();
            _completeSetStateMachineBehavior.GetExitPromise(CompletSetAnimationStateClose).Then(() =>
            {
                _completeSetGameObject.SetActive(false);
                ClearCompleteSetDiceSkin();
            });

            _completeSetAnimator.SetTrigger(CompletSetAnimationTriggerStopIdle);
            _boxOpenBackgroundAnimator.SetTrigger(BoxOpenBackgroundAnimationStateCompleteSetDone);
        }
    }
}
