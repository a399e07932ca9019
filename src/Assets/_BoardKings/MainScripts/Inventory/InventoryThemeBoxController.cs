/*
 * Drives one theme box: it starts Locked with a loading indicator, then receives a box model and a
 * mini board and places copies of them under _boxRoot. The model's own Animator is removed, and an
 * Animator with the shared controller on this GameObject drives the open, close, use and new-theme
 * animations. Setting BoxActiveState rebuilds the lock, selection and use-theme indicators. Click
 * handlers only dispatch signals carrying ThemeIndex; the owning list decides what follows and
 * calls back into OpenBox, CloseBox, UseBox and the forced states. Animations run only once both
 * the box and the mini board exist.
 */
using System.Collections;
using BoardKings.Utils;
using BoardKings.Utils.Animation;
using MideRel.Logs;
using strange.extensions.signal.impl;
using UnityEngine;

namespace BoardKings.Inventory
{
    public class InventoryThemeBoxController : MonoBehaviour
    {
        //! Constants
        private const string BOX_GAMEOBJECT_NAME = "BoxHolder";
        /// <summary>
        /// The mini board goes under the first node in the box whose name starts with this text.
        /// </summary>
        private const string MINI_MAP_ROOT_GAMEOBJECT_NAME = "Avatar_Holder";
        private const string BOX_LAYER_NAME = "UI";
        /// <summary>
        /// Sorting order given to every mesh and skinned mesh renderer in the box and the mini
        /// board.
        /// </summary>
        private const int BOX_LAYER_SORTING_ORDER = -1;
        
        /// <summary>
        /// These three are triggers; the three below name states that the forced calls jump to
        /// directly.
        /// </summary>
        private static readonly int AnimationTriggerOpenBox = Animator.StringToHash("Open");
        private static readonly int AnimationTriggerCloseBox = Animator.StringToHash("Close");
        private static readonly int AnimationTriggerUseBox = Animator.StringToHash("Use");
        private static readonly int AnimationCloseBox = Animator.StringToHash("CloseBox");
        private static readonly int AnimationUseBox = Animator.StringToHash("UsedBox");
        private static readonly int AnimationOpenNewTheme = Animator.StringToHash("OpenNewTheme");

        [SerializeField] private Transform _boxRoot;
        [SerializeField] private RuntimeAnimatorController _animationController;
        [SerializeField] private GameObject _lock;
        [SerializeField] private GameObject _useThemeButton;
        [SerializeField] private GameObject _currentlySelected;
        [SerializeField] private GameObject _currentlyUnselected;
        [SerializeField] private GameObject _loading;

        public readonly Signal<int> BoxClicked = new Signal<int>();
        public readonly Signal<int> UseThemeClicked = new Signal<int>();
        public readonly Signal<int> BoxResize = new Signal<int>();

        private Animator _currentAnimator;
        private InventoryBoxStateType _boxActiveState;
        private GameObject _instantiatedBox;
        private GameObject _instantiatedMiniMap;
        private bool _currentlyChangingDimensions;

        private InventoryThemeBoxAssets _currentBoxAssets;

        public InventoryBoxStateType BoxActiveState
        {
            get => _boxActiveState;
            set
            {
                // Visuals are applied before the field is stored, so ApplyBoxState gets the new
                // state only through its argument.
                ApplyBoxState(value);
                _boxActiveState = value;
            }
        }

        /// <summary>
        /// False until PopulateBox has created both. It also stays false when the box has no mini
        /// board root, which keeps every animation and the use button off.
        /// </summary>
        private bool IsBoxLoaded =>  _instantiatedBox != null && _instantiatedMiniMap != null;

        public int ThemeIndex { get; private set; } = 0;

        public void Initialize(int themeIndex)
        {
            ThemeIndex = themeIndex;
            // This goes through the setter, so the lock and the unselected frame appear at once.
            BoxActiveState = InventoryBoxStateType.Locked;
            _loading.SafeSetActive(true);
        }

        public void PopulateBox(InventoryThemeBoxAssets boxData)
        {
            // Repopulating replaces earlier copies; Destroy removes them at the end of the frame.
            if (_instantiatedBox != null)
            {
                Destroy(_instantiatedBox);
                _instantiatedBox = null;
            }

            if (_instantiatedMiniMap != null)
            {
                Destroy(_instantiatedMiniMap);
                _instantiatedMiniMap = null;
            }
            
            _currentBoxAssets = boxData;
            var box = boxData.Box;
            CreateAndReparentBox(box);
            //! MiniMap
            var miniMap = boxData.MiniBoard;
            CreateAndReparentMiniMap(miniMap);
            _loading.SafeSetActive(false);
        }

        public InventoryThemeBoxAssets GetBoxAssets()
        {
            return _currentBoxAssets;
        }
        
        private void CreateAndReparentBox(GameObject box)
        {
            _instantiatedBox = Instantiate(box);
            _instantiatedBox.name = BOX_GAMEOBJECT_NAME;
            SetLayerToObject(_instantiatedBox);
            // The copied model's own Animator is removed so that only the Animator on this
            // GameObject animates it.
            var animator = _instantiatedBox.GetComponent<Animator>();
            if (animator != null)
            {
                Destroy(_instantiatedBox.GetComponent<Animator>());
            }
            _instantiatedBox.transform.SetParent(_boxRoot, false);
            _instantiatedBox.transform.localPosition = Vector3.zero;
            _instantiatedBox.transform.localRotation = Quaternion.identity;
            // An existing Animator is reused, otherwise one is added; Rebind makes it bind to the
            // newly parented model.
            _currentAnimator = gameObject.GetComponent<Animator>();
            if (_currentAnimator == null)
            {
                _currentAnimator = gameObject.AddComponent<Animator>();
            }
            _currentAnimator.runtimeAnimatorController = _animationController;
            _currentAnimator.Rebind();
        }

        private void CreateAndReparentMiniMap(GameObject miniMap)
        {
            var miniMapRoot = GameObjectUtils.FindStartsWithNamedNode(_instantiatedBox, MINI_MAP_ROOT_GAMEOBJECT_NAME);
            if (miniMapRoot == null)
            {
                return;
            }
            // Nothing is created when no root is found, and the box then does not count as loaded.
            _instantiatedMiniMap = Instantiate(miniMap);
            SetLayerToObject(_instantiatedMiniMap);
            _instantiatedMiniMap.transform.SetParent(miniMapRoot, false);
        }

        private void SetLayerToObject(GameObject obj)
        {
            // NameToLayer returns -1 when no layer has this name.
            int uiLayer = LayerMask.NameToLayer(BOX_LAYER_NAME);
            obj.ApplyLayerToAllChildren(uiLayer);
            obj.ApplyActionOnAllChildren<SkinnedMeshRenderer>((objRenderer) =>
            {
                objRenderer.sortingOrder = BOX_LAYER_SORTING_ORDER;
            });
            obj.ApplyActionOnAllChildren<MeshRenderer>((objRenderer) =>
            {
                objRenderer.sortingOrder = BOX_LAYER_SORTING_ORDER;
            });
        }
        
        public void OnBoxClick()
        {
            BoxClicked.Dispatch(ThemeIndex);
        }

        public void OpenBox()
        {
            PlayOpenAnimation();
            // Only an Unlocked, loaded box offers the use button; Locked and Used boxes just play
            // the animation.
            if (BoxActiveState == InventoryBoxStateType.Unlocked && IsBoxLoaded)
            {
                _useThemeButton.SafeSetActive(true);
            }
        }
        
        public void CloseBox()
        {
            PlayCloseAnimation();
            if (BoxActiveState == InventoryBoxStateType.Unlocked && IsBoxLoaded)
            {
                _useThemeButton.SafeSetActive(false);
            }
        }

        public void ForceClosedState()
        {
            if (!IsBoxLoaded)
            {
                return;
            }
            // Layer -1 and normalized time 1 jump to the end of the CloseBox state with no
            // transition.
            _currentAnimator.Play(AnimationCloseBox, -1, 1);
        }

        public void UseBox()
        {
            // The use button is hidden even when the box is not loaded.
            _useThemeButton.SafeSetActive(false);
            if (!IsBoxLoaded)
            { 
                return;
            }
            // Takes the first BasicAnimationState behaviour on the animator. Its enter and exit
            // signals, each handled once, start and end the resize loop.
            var animState = _currentAnimator.GetBehaviour<BasicAnimationState>();
            animState.EnterSignal.AddOnce((animator, stateInfo, layer) =>
            {
                _currentlyChangingDimensions = true;
                StartCoroutine(RecalculatePosition());
            });
            animState.ExitSignal.AddOnce((animator, stateInfo, layer) =>
            {
                _currentlyChangingDimensions = false;
            });
            PlayUseAnimation();
        }

        private IEnumerator RecalculatePosition()
        {
            // At each frame end while the flag is set, BoxResize asks the owner to re-centre this
            // box; the state's exit or CleanUp ends the loop.
            while (_currentlyChangingDimensions)
            {
                yield return new WaitForEndOfFrame();
                BoxResize.Dispatch(ThemeIndex);
            }
        }

        public void ForceUsedState()
        {
            if (!IsBoxLoaded)
            { 
                return;
            }
            _currentAnimator.Play(AnimationUseBox, -1, 1);
        }

        public void OnUseThemeClick()
        {
            UseThemeClicked.Dispatch(ThemeIndex);
        }

        private void PlayOpenAnimation()
        {
            if (!IsBoxLoaded)
            { 
                return;
            }
            _currentAnimator.SetTrigger(AnimationTriggerOpenBox);
        }
        
        private void PlayCloseAnimation()
        {
            if (!IsBoxLoaded)
            { 
                return;
            }
            _currentAnimator.SetTrigger(AnimationTriggerCloseBox);
        }

        private void PlayUseAnimation()
        {
            if (!IsBoxLoaded)
            { 
                return;
            }
            _currentAnimator.SetTrigger(AnimationTriggerUseBox);
        }

        public void PlayOpenNewThemeAnimation()
        {
            _currentAnimator.Play(AnimationOpenNewTheme);
        }
        
        private void ApplyBoxState(InventoryBoxStateType state)
        {
            // Every indicator is turned off first, then the switch turns on only those for the new
            // state. Example: Locked shows the unselected frame and the lock; Used shows only the
            // selected frame.
            if (IsBoxLoaded)
            {
                _instantiatedBox.SafeSetActive(true);
            }
            _currentlySelected.SafeSetActive(false);
            _currentlyUnselected.SafeSetActive(false);
            _lock.SafeSetActive(false);
            _useThemeButton.SafeSetActive(false);
            switch (state)
            {
                case InventoryBoxStateType.Locked:
                    _currentlyUnselected.SafeSetActive(true);
                    _lock.SafeSetActive(true);
                    break;
                case InventoryBoxStateType.Unlocked:
                    _currentlyUnselected.SafeSetActive(true);
                    break;
                case InventoryBoxStateType.Used:
                    _currentlySelected.SafeSetActive(true);
                    break;
                case InventoryBoxStateType.Invisible:
                    // Invisible hides the model itself and leaves every indicator off.
                    if (IsBoxLoaded)
                    {
                        _instantiatedBox.SafeSetActive(false);
                    }
                    break;
                default:
                    JellyLogger.Log("Unknown InventoryBoxStateType " + state, LogLevelType.Log);
                    break;
            }
        }

        public void CleanUp()
        {
            // Any RecalculatePosition loop ends at its next frame.
            _currentlyChangingDimensions = false;
        }
    }
}
