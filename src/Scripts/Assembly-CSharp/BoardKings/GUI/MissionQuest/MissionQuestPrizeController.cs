/*
 * Plays the mission-quest prize chest and shows the prize as floating labels. Initialize clones
 * the reward proxy under this object, hooks this class to the animator's state behaviours and can
 * attach a landmark; it must run first, because every other method uses _rewardProxy.
 * ResetAnimationWithPrize stores the prize, raises the canvases above the given sorting order,
 * retextures the chest and returns a promise. From then on, animator state callbacks drive the
 * flow. Entering Idle opens the chest after a timer or on a click. Entering ChestOpenIdle spawns
 * the labels and then fires Landmark or Close. Entering EmptyChest resolves the promise and raises
 * OnHidden.
 */
using System.Linq;

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;
using UnityEngine.UI;

using DG.Tweening;
using MideRel.Extensions;
using RSG;

using BoardKings.Economy;
using BoardKings.MissonQuest;
using BoardKings.Platformer;
using BoardKings.GUI.ResourceChangeIndicator;
using BoardKings.GUI.ResourcesIndication;
using BoardKings.Utils;
using BoardKings.Utils.DelayDispatch;
using BoardKings.Audio.SFX;

namespace BoardKings.GUI.MissionQuest
{
    public class MissionQuestPrizeController : MonoBehaviour, IPointerClickHandler
    {
        /// <summary>
        /// Shader texture property on each chest part's material that receives the prize type's
        /// texture.
        /// </summary>
        private const string CHEST_MATERIAL_TEXTURE_NAME = @"_Color_Map";

        /// <summary>
        /// Labels start INDICATION_INTER_TIME * INDICATION_MARGIN_FACTOR = 0.7 s apart.
        /// </summary>
        private const float INDICATION_INTER_TIME = 1.0f;
        private const float INDICATION_MARGIN_FACTOR = 0.7f;
        /// <summary>
        /// Extra wait before the closing trigger, used only when no landmark is shown.
        /// </summary>
        private const float INDICATION_DELAY_TIME = 0.75f;
        /// <summary>
        /// Seconds the chest stays in Idle before it opens by itself.
        /// </summary>
        private const float ANIMATION_IDLE_TIME = 2.25f;

        /// <summary>
        /// Trigger hashes are computed once and shared by all instances.
        /// </summary>
        private static int OpenChestTriggerHash = Animator.StringToHash(@"Open");
        private static int CloseChestTriggerHash = Animator.StringToHash(@"Close");
        private static int ShowLandmarkTriggerHash = Animator.StringToHash(@"Landmark");
        /// <summary>
        /// State hashes are compared with shortNameHash in the enter and exit callbacks.
        /// </summary>
        private static int ANIM_IDLE_STATE_HASH = Animator.StringToHash("Idle");
        private static int ANIM_OPEN_IDLE_STATE_HASH = Animator.StringToHash("ChestOpenIdle");
        private static int ANIM_EMPTY_CHEST_STATE_HASH = Animator.StringToHash("EmptyChest");
        private static int ANIM_LANDMARK_EMPTY_STATE_HASH = Animator.StringToHash("EmptyLandmark");

        [FormerlySerializedAs("_indicationsContainer")][SerializeField] private Canvas _indicationsCanvas;
        [SerializeField] private ResourceChangeDynamicView _prizeResourcePrefab;

        private BKResource _currentPrizeForDisplay;
        /// <summary>
        /// Returned by ResetAnimationWithPrize and resolved when the animator enters EmptyChest.
        /// </summary>
        private Promise _animationPromise;

        public event System.Action OnHidden;

        /// <summary>
        /// The auto-open timer has its own dispatcher so it can be cancelled by token without
        /// touching the label and closing schedule.
        /// </summary>
        private IDelayedDispatcher _openDelayedDispatcher = new DelayedDispatcher();
        private IDelayedDispatcher _prizeDelayedDispatcher = new DelayedDispatcher();
        /// <summary>
        /// Token of the pending auto-open; it stays empty until the first Idle entry.
        /// </summary>
        private string _openDisptacherToken = string.Empty;
        /// <summary>
        /// True only between entering Idle and opening, and it gates clicks.
        /// </summary>
        private bool _isIdle;
        private bool _shouldShowLandmark;

        private GameObject _landmark;
        private Sprite _stickerPackIcon;
        private ISFXManager _sfxManager;
        private PlatformerChestRewardProxy _rewardProxy;

        public void Initialize(ISFXManager sfxManager, GameObject landmarkGameObject, PlatformerChestRewardProxy rewardProxy)
        {
            // The proxy is cloned as a child and moved to the first sibling slot, before this
            // object's other children.
            _rewardProxy = Instantiate(rewardProxy, transform);
            _rewardProxy.transform.SetSiblingIndex(0);
            AddAnimationListeners();
            _sfxManager = sfxManager;

            // Without a landmark, setup ends here and _landmark stays null.
            if (landmarkGameObject == null)
            {
                return;
            }

            _landmark = landmarkGameObject;
            SetupLandmark();
        }

        public IPromise ResetAnimationWithPrize(BKResource prize, MissionQuestPrizeType type, bool showLandmark, Sprite stickerPackStyleIcon, int topSortingOrder)
        {
            // An empty prize or a None type skips the animation entirely, and the caller gets an
            // already resolved promise.
            if (prize.IsZero || type == MissionQuestPrizeType.None)
            {
                return Promise.Resolved();
            }

            _animationPromise = new Promise();
            _currentPrizeForDisplay = prize;
            _shouldShowLandmark = showLandmark;
            _stickerPackIcon = stickerPackStyleIcon;

            // The proxy canvas sits one above the given order and the labels sit two above it, so
            // labels draw over the chest. For example, topSortingOrder 10 gives 11 and 12.
            var canvasComponent1 = _rewardProxy.GetComponentInChildren<Canvas>();
            if (canvasComponent1 != null)
            {
                canvasComponent1.sortingOrder = topSortingOrder + 1;
            }
            
            _indicationsCanvas.sortingOrder = topSortingOrder + 2;
            
            SetPrizeVisuals(type);
            // Clicks are ignored until the animator re-enters Idle.
            _isIdle = false;

            return _animationPromise;
        }

        private void SetupLandmark()
        {
            // Setting parent keeps the world pose, so the local values are reset afterwards to put
            // the landmark exactly at the container's origin with the container's layer.
            _landmark.transform.parent = _rewardProxy.LandmarkContainer;
            _landmark.transform.localPosition = Vector3.zero;
            _landmark.transform.localRotation = Quaternion.identity;
            _landmark.transform.localScale = Vector3.one;
            _landmark.transform.SetLayer(_rewardProxy.LandmarkContainer.gameObject.layer);
            _landmark.SafeSetActive(true);
        }

        /// <summary>
        /// Schedules one label per resource part, then the sticker pack, then the closing trigger.
        /// For example, 2 parts with a sticker and no landmark: labels at 0 s and 0.7 s, the
        /// sticker at 1.4 s, and the trigger at 0.75 + 3 * 0.7 = 2.85 s. With a landmark, the
        /// trigger comes at 2.1 s.
        /// </summary>
        private void DisplayPrize()
        {
            var resourceParts = _currentPrizeForDisplay.ToParts();
            var prizesCount = resourceParts.Count;
            var shouldShowStickerPack = _stickerPackIcon != null;
            var totalSpawnedElements = shouldShowStickerPack ? prizesCount + 1 : prizesCount;
            var typeLabelDelay = _shouldShowLandmark ? 0 : INDICATION_DELAY_TIME;
            var animationShowLandmarkTime = typeLabelDelay + INDICATION_INTER_TIME * totalSpawnedElements * INDICATION_MARGIN_FACTOR;

            for (var i = 0; i < prizesCount; i++)
            {
                // A fresh local per iteration lets each lambda capture its own part instead of the
                // shared loop index.
                var prizeResource = resourceParts[i];
                _prizeDelayedDispatcher.Dispatch(() =>
                {
                    DisplayPrizeResource(prizeResource);
                }, INDICATION_INTER_TIME * i * INDICATION_MARGIN_FACTOR);
            }

            if (shouldShowStickerPack)
            {
                _prizeDelayedDispatcher.Dispatch(() =>
                {
                    DisplayPrizeStickerPack(_stickerPackIcon);
                }, INDICATION_INTER_TIME * prizesCount * INDICATION_MARGIN_FACTOR);
            }

            // The last scheduled step fires Landmark when requested; otherwise it closes the
            // chest.
            _prizeDelayedDispatcher.Dispatch(() =>
            {
                if (_shouldShowLandmark)
                {
                    _rewardProxy.Animator.SetTrigger(ShowLandmarkTriggerHash);
                }
                else
                {
                    _rewardProxy.Animator.SetTrigger(CloseChestTriggerHash);
                }
            }, animationShowLandmarkTime);
        }

        /// <summary>
        /// A click during Idle cancels the auto-open timer and opens at once. _isIdle is cleared
        /// first, so repeated clicks fire Open only once.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            if (_isIdle)
            {
                _isIdle = false;
                CancelDelayedOpen();
                _rewardProxy.Animator.SetTrigger(OpenChestTriggerHash);
            }
        }

        private void DisplayPrizeResource(BKResourcePart prizeResource)
        {
            var resourceGameObject = Instantiate(_prizeResourcePrefab, _indicationsCanvas.transform);
            var view = resourceGameObject.GetComponent<ResourceChangeDynamicView>();
            
            // The icon is null for any type other than Keys, Gems or Energy.
            view.SetIcon(GetIconForResourceType(prizeResource.Type));
            view.SetAmount(prizeResource.Amount, ResourceChangeDynamicView.ChangeType.Positive);
            view.SetType(prizeResource.Type);

            PlayAnimation(view.gameObject, view.CanvasGroup);
        }

        /// <summary>
        /// The sticker pack is shown as a single positive unit with the given icon.
        /// </summary>
        private void DisplayPrizeStickerPack(Sprite prizeIcon)
        {
            var resourceGameObject = Instantiate(_prizeResourcePrefab, _indicationsCanvas.transform);
            var view = resourceGameObject.GetComponent<ResourceChangeDynamicView>();

            view.SetIcon(prizeIcon);
            view.SetAmount(1, ResourceChangeDynamicView.ChangeType.Positive);
            view.SetType(ResourceType.StickerPack);

            PlayAnimation(view.gameObject, view.CanvasGroup);
        }

        /// <summary>
        /// Moves the label to the proxy's anchored Y delta over 1 s, fades it out over 1/3 s, then
        /// kills the sequence and destroys the label. Each label lives about 1.33 s and plays one
        /// sound.
        /// </summary>
        private void PlayAnimation(GameObject resourceView, CanvasGroup canvasGroup)
        {
            var viewTransform = resourceView.transform as RectTransform;
            var targetPositionY = _rewardProxy.RewardIndicationYAnimationDelta;

            const float labelAnimationTime = 1.0f;
            const float labelFadeOutPart = 1.0f / 3.0f;
            var fadeOutTime = labelAnimationTime * labelFadeOutPart;

            var standartFadeInternal = DOTween.Sequence();
            standartFadeInternal.Append(viewTransform.DOAnchorPosY(targetPositionY, labelAnimationTime, false).SetEase(Ease.OutCubic));
            standartFadeInternal.Append(canvasGroup.DOFade(0, fadeOutTime).SetEase(Ease.OutCubic));
            standartFadeInternal.AppendCallback(() =>
            {
                // Kill(false) stops the sequence without jumping to its end before the label is
                // destroyed.
                standartFadeInternal.Kill(false);
                
                Destroy(resourceView.gameObject);
            });

            _sfxManager.Play(@"StepOnCarrots");
            standartFadeInternal.Play();            
        }

        private void OnDisable()
        {
            RemoveAnimationListeners();
        }

        /// <summary>
        /// With no animator or no state behaviours, nothing is hooked, so the state-driven flow
        /// below never starts from these callbacks.
        /// </summary>
        private void AddAnimationListeners()
        {
            if (_rewardProxy.Animator == null)
            {
                return;
            }

            var animationStates = _rewardProxy.Animator.GetBehaviours<MissionQuestPrizeAnimationState>();

            if (animationStates.IsNullOrEmpty())
            {
                return;
            }

            foreach (var state in animationStates)
            {
                state.EnterSignal.AddListener(OnEnterAnimationState);
                state.ExitSignal.AddListener(OnExitAnimationState);
            }
        }

        private void RemoveAnimationListeners()
        {
            if (_rewardProxy.Animator == null)
            {
                return;
            }

            var animationStates = _rewardProxy.Animator.GetBehaviours<MissionQuestPrizeAnimationState>();

            if (animationStates.IsNullOrEmpty())
            {
                return;
            }

            foreach (var state in animationStates)
            {
                state.EnterSignal.RemoveListener(OnEnterAnimationState);
                state.ExitSignal.RemoveListener(OnExitAnimationState);
            }
        }

        /// <summary>
        /// The state name decides the step: Idle arms the auto-open, ChestOpenIdle shows the prize,
        /// and EmptyChest finishes the flow.
        /// </summary>
        private void OnEnterAnimationState(Animator animator, AnimatorStateInfo animationState, int layerIndex)
        {
            if (animationState.shortNameHash == ANIM_IDLE_STATE_HASH)
            {
                _isIdle = true;
                StartWaitForChestOpen();
            }

            if (animationState.shortNameHash == ANIM_OPEN_IDLE_STATE_HASH)
            {
                DisplayPrize();
            }

            if (animationState.shortNameHash == ANIM_EMPTY_CHEST_STATE_HASH)
            {
                // The null check covers an EmptyChest entry before any ResetAnimationWithPrize
                // call.
                if (_animationPromise != null)
                {
                    _animationPromise.Resolve();
                }
                Hide();
            }
        }

        private void OnExitAnimationState(Animator animator, AnimatorStateInfo animationState, int layerIndex)
        {
            if (animationState.shortNameHash == ANIM_IDLE_STATE_HASH)
            {
                _isIdle = false;
            }

            // Leaving EmptyLandmark fires Close, so the landmark branch also ends in the closing
            // animation.
            if (animationState.shortNameHash == ANIM_LANDMARK_EMPTY_STATE_HASH)
            {
                _rewardProxy.Animator.SetTrigger(CloseChestTriggerHash);
            }
        }

        private void Hide()
        {
            OnHidden.SafeInvoke();
        }

        private void StartWaitForChestOpen()
        {
            // Cancelling first keeps at most one auto-open pending when Idle is entered again.
            CancelDelayedOpen();
            _openDisptacherToken = _openDelayedDispatcher.Dispatch(() =>
            {
                _rewardProxy.Animator.SetTrigger(OpenChestTriggerHash);
            }, ANIMATION_IDLE_TIME);
        }

        private void CancelDelayedOpen()
        {
            if (!_openDisptacherToken.IsNullOrEmpty())
            {
                _openDelayedDispatcher.Cancel(_openDisptacherToken, false);
            }
        }

        private void SetPrizeVisuals(MissionQuestPrizeType missionPrizeType)
        {
            var particleTexture = GetVisualConfigurationForType(missionPrizeType);
            // With no matching configuration or texture, the chest keeps its current texture.
            if (particleTexture == null || particleTexture.Texture == null)
            {
                return;
            }

            for (var i = 0; i < _rewardProxy.ChestParts.Length; i++)
            {
                var chestPart = _rewardProxy.ChestParts[i];

                chestPart.material.SetTexture(CHEST_MATERIAL_TEXTURE_NAME, particleTexture.Texture);
            }
        }

        private PlatformerChestRewardProxy.PrizeVisualConfig GetVisualConfigurationForType(MissionQuestPrizeType missionPrizeType)
        {
            if (_rewardProxy.VisualConfigurations.IsNullOrEmpty())
            {
                return null;
            }

            // Takes the first configuration with this prize type, or null if none matches.
            return _rewardProxy.VisualConfigurations.FirstOrDefault(config => config.MissionPrizeType == missionPrizeType);
        }

        private Sprite GetIconForResourceType(ResourceType resourceType)
        {
            switch(resourceType)
            {
                case ResourceType.Keys:
                    return _rewardProxy.ResourceIconKey;
                case ResourceType.Gems:
                    return _rewardProxy.ResourceIconGem;
                // Energy is shown with the roll icon.
                case ResourceType.Energy:
                    return _rewardProxy.ResourceIconRoll;
            }

            return null;
        }
    }
}
