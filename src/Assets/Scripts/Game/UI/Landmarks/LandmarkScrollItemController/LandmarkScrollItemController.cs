/*
 * Drives one card in a snapping landmark list. It binds to a LandmarkListItemModel, shows its
 * price, sale and lock state, loads the landmark object into a container once the model's promise
 * resolves, and animates the object and buttons as the card gains or loses focus. Initialize must
 * run before nearly every other public method, since they read _itemModel, and Reset undoes that
 * binding for reuse. Model PropertyChanged events pass button state changes to the
 * LandmarkItemButtonDriver and start the purchase spin when a card leaves the Buy state. The start
 * and stop tween coroutines share _buildingTweenCoroutine, so each new one cancels the last, and
 * _inPlaceDisplaceMode holds back the focus spin while it is set.
 */
using System;
using System.Collections;
using System.ComponentModel;
using BoardKings.Building;
using BoardKings.Building.BuildingLoader;
using BoardKings.Utils;
using BoardKings.Utils.GUI;
using DG.Tweening;
using MideRel.Coroutines.Yields.ConcereteYields;
using MideRel.Extensions;
using RSG;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.Landmarks.UI
{
    public class LandmarkScrollItemController : MonoBehaviour, ISnappingListItem
    {

        #region Constants

        /// <summary>
        /// Upward offset added to the buttons' resting Y in place or displace mode; a resting Y of
        /// 40 tweens to 70.
        /// </summary>
        private const float BUTTONS_PLACE_DISPLACE_Y_POSITION_DIFFERENCE = 30f;

        private const float BUTTONS_PLACE_DISPLACE_TWEEN_DURATION = .3f;

        /// <summary>
        /// Local Z the placed badge moves to while the landmark is scaled up for focus; unfocusing
        /// moves it back to the unfocused value.
        /// </summary>
        private const float PLACED_BADGE_FOCUSED_Z_POSITION = -200f;

        private const float PLACED_BADGE_UNFOCUSED_Z_POSITION = 0f;

        /// <summary>
        /// Name of an optional child of the loaded landmark; when found, the object is shifted
        /// opposite to its local position before the container spins.
        /// </summary>
        private const string ROTATION_PIVOT_CHILD_NAME = "Rotation_Pivot";

        #endregion Constants



        #region SerializedFields


        #region Prefab And Container

        /// <summary>
        /// Parent of the loaded landmark object; this transform is what spins and scales on focus
        /// and purchase.
        /// </summary>
        [SerializeField]
        private GameObject _landmarkObjectContainer;

        [SerializeField]
        private GameObject _spriteLoadingIndicator;

        /// <summary>
        /// Receives the button state and enabled flag; its game object is toggled to show or hide
        /// the buttons.
        /// </summary>
        [SerializeField]
        private LandmarkItemButtonDriver _buttonsDriver;

        #endregion Prefab And Container



        #region Price And Purchase State

        /// <summary>
        /// Exactly one of the two price roots is active, chosen by the sale flag in SetBuyButton;
        /// Reset turns the normal root back on.
        /// </summary>
        [SerializeField]
        private GameObject _normalPriceRoot;

        [SerializeField]
        private GameObject _salePriceRoot;

        [SerializeField]
        private Text _saleOriginalPrice;

        [SerializeField]
        private Text _saleDiscountPrice;

        [SerializeField]
        private Text _buyButtonPrice;

        [SerializeField]
        private Text _revertButtonPrice;

        /// <summary>
        /// Shown on an unfocused card while the landmark is not owned.
        /// </summary>
        [SerializeField]
        private GameObject _itemLock;

        [SerializeField]
        private GameObject _saleBadge;

        [SerializeField]
        private Text _saleLabel;

        #endregion Price And Purchase State


        [SerializeField]
        private GameObject _placedBadge;

        /// <summary>
        /// Moved by the place/displace tweens; its anchored Y at Initialize is taken as the resting
        /// position.
        /// </summary>
        [SerializeField]
        private RectTransform _buttonsRect;

        /// <summary>
        /// All played together when the card leaves the Buy state.
        /// </summary>
        [SerializeField]
        private ParticleSystem[] _purchaseParticles;

        #region Tween Params

        [Header("TWEEN PARAMS")]

        [SerializeField]
        private float _minimuLandmarkHeight = 2f;

        [SerializeField]
        private float _maximumLandmarkHeight = 5f;

        /// <summary>
        /// Shared duration for the focus scale-up, the return to rest and the badge moves.
        /// </summary>
        [SerializeField]
        private float _landmarkScaleTween = .25f;

        /// <summary>
        /// Seconds per full turn of the looping focus spin.
        /// </summary>
        [SerializeField]
        private float _landmarkRotationTween = 5f;

        [SerializeField]
        private float _landmarkPurchaseTweenTime = 1f;

        /// <summary>
        /// Pause after the purchase spin before the focus spin resumes or the card returns to rest.
        /// </summary>
        [SerializeField]
        private float _landmarkPurchaseStopTime = 1.5f;

        /// <summary>
        /// Added to the base angle to form the purchase spin target; with the defaults that is 220
        /// + 720 = 940 degrees.
        /// </summary>
        [SerializeField]
        private float _landmarkPurchaseYRotation = 720f;

        /// <summary>
        /// Y angle the landmark returns to at rest.
        /// </summary>
        [SerializeField]
        private float _landmarkBaseYRotation = 220f;

        [SerializeField]
        private float _landmarkFocusScale = 1.5f;

        /// <summary>
        /// Extra scale multiplier for landmarks whose metadata reports two tiles.
        /// </summary>
        [SerializeField]
        private float _twoTileLandmarkScaleFactor = .9f;

        #endregion Tween Params


        #endregion SerializedFields

        /// <summary>
        /// Dispatches ItemIndex when the landmark itself is clicked, so a listener can snap the
        /// list to this card.
        /// </summary>
        public readonly strange.extensions.signal.impl.Signal<int> LandmarkClicked = new strange.extensions.signal.impl.Signal<int>();



        #region Private Fields

        /// <summary>
        /// Button state last pushed to the driver; it is compared with the model's new state to
        /// detect a purchase.
        /// </summary>
        private LandmarkCardButtonType _lastButtonState;

        /// <summary>
        /// Set on disable so the next OnEnable rebuilds button and focus state.
        /// </summary>
        private bool _shouldReinitializeAnimations;

        /// <summary>
        /// True from an Enter*Mode call until ExitPlaceDisplaceMode or disable; while set,
        /// FocusLandmark does not start the spin.
        /// </summary>
        private bool _inPlaceDisplaceMode;

        private LandmarkListItemModel _itemModel;

        private Action<LandmarkListItemModel> _onLandmarkItemButtonClicked;

        private float _defaultButtonsYPosition;

        /// <summary>
        /// Handle of the running start or stop tween coroutine, kept so a new request can stop it
        /// first.
        /// </summary>
        private Coroutine _buildingTweenCoroutine;

        #endregion Private Fields



        #region Properties

        public int ItemIndex { get; private set; }

        /// <summary>
        /// Explicit interface implementation that hands the component's own transform to the
        /// snapping list.
        /// </summary>
        Transform ISnappingListItem.transform
        {
            get { return transform; }
        }

        /// <summary>
        /// Uses an as-cast, so this is null when the transform is not a RectTransform.
        /// </summary>
        public RectTransform RectTransform { get { return transform as RectTransform; } }

        #endregion Properties



        #region Public Methods

        /// <summary>
        /// Stops the spin, hides the buttons only on the focused card and raises the buttons on
        /// every card.
        /// </summary>
        public void EnterPlaceMode()
        {
            _inPlaceDisplaceMode = true;
            StopBuildingTween();
            if (_itemModel.IsFocused)
            {
                SetButtonsEnabled(false);
            }
            TweenButtonsToYPosition(_defaultButtonsYPosition + BUTTONS_PLACE_DISPLACE_Y_POSITION_DIFFERENCE);
        }

        /// <summary>
        /// Same as EnterPlaceMode, except that button visibility is left unchanged.
        /// </summary>
        public void EnterDisplaceMode()
        {
            _inPlaceDisplaceMode = true;
            StopBuildingTween();
            TweenButtonsToYPosition(_defaultButtonsYPosition + BUTTONS_PLACE_DISPLACE_Y_POSITION_DIFFERENCE);
        }

        /// <summary>
        /// Lowers the buttons; the focused card gets its buttons and spin back, and every other
        /// card is sent to rest.
        /// </summary>
        public void ExitPlaceDisplaceMode()
        {
            _inPlaceDisplaceMode = false;
            TweenButtonsToYPosition(_defaultButtonsYPosition);
            if (_itemModel.IsFocused)
            {
                SetButtonsEnabled(true);
                StartBuildingTween();
            }
            else
            {
                StopBuildingTween();
            }
        }

        public void TweenButtonsToYPosition(float yPosition)
        {
            // Any running move is killed first, so quick mode switches do not leave two tweens
            // pulling toward different targets.
            _buttonsRect.DOKill();
            _buttonsRect.DOLocalMoveY(yPosition, BUTTONS_PLACE_DISPLACE_TWEEN_DURATION);
        }

        public LandmarkCardButtonType GetLandmarkButtonType()
        {
            return _itemModel.CurrentButtonState;
        }

        /// <summary>
        /// Stops the spin, shows the lock if the landmark is not owned, shows the buttons only when
        /// it is placed, and refreshes the sale badge.
        /// </summary>
        public void UnfocusLandmark()
        {
            StopBuildingTween();
            _itemModel.IsFocused = false;
            _itemLock.SafeSetActive(!_itemModel.Data.IsOwned);
            SetButtonsEnabled(_itemModel.Data.IsPlaced);
            SetUpSaleBadge();
        }

        /// <summary>
        /// The spin starts only outside place/displace mode; the lock and sale badge are hidden and
        /// the buttons are shown and reset to the model's state.
        /// </summary>
        public void FocusLandmark()
        {
            if (!_inPlaceDisplaceMode)
            {
                StartBuildingTween();
            }
            _itemModel.IsFocused = true;
            _itemLock.SafeSetActive(false);
            _saleBadge.SafeSetActive(false);
            SetButtonsEnabled(true);
            InitButtonState(_itemModel.CurrentButtonState);
        }

        public void OnButtonClicked()
        {
            // Passes the bound model to the callback supplied at Initialize.
            _onLandmarkItemButtonClicked.SafeInvoke(_itemModel);
        }

        public void OnLandmarkClicked()
        {
            LandmarkClicked.Dispatch(ItemIndex);
        }

        /// <summary>
        /// Only the focused card reacts, so callers can broadcast this to every card.
        /// </summary>
        public void SetButtonsForFocusedItem(bool enable)
        {
            if (_itemModel.IsFocused)
            {
                SetButtonsEnabled(enable);
            }
        }

        /// <summary>
        /// Remove event listeners and <see cref="LandmarkScrollItemController.Initialize"/> again if using this controller
        /// to implement object pooling. This will also destroy the model.
        /// </summary>
        public void Reset()
        {
            // Unsubscribed before the model is dropped, so the old model no longer drives this
            // view.
            _itemModel.PropertyChanged -= OnPropertyChanged;
            _spriteLoadingIndicator.SafeSetActive(true);
            _buyButtonPrice.text = string.Empty;
            _revertButtonPrice.text = string.Empty;
            _normalPriceRoot.SafeSetActive(true);
            _saleOriginalPrice.text = string.Empty;
            _saleDiscountPrice.text = string.Empty;
            _salePriceRoot.SafeSetActive(false);
            _itemModel = null;
            // A landmark promise still pending for the old model is ignored later, because its
            // callback checks _itemModel against the model that made the request.
            _landmarkObjectContainer.transform.ClearChildren();
        }

        /// <summary>
        /// The buttons' current anchored Y becomes the resting position, so calling this while they
        /// are raised would make the raised position the new rest.
        /// </summary>
        public void Initialize(int itemIndex, LandmarkListItemModel itemModel, Action<LandmarkListItemModel> onLandmarkButtonClicked)
        {
            _itemModel = itemModel;
            _itemModel.PropertyChanged += OnPropertyChanged;
            _onLandmarkItemButtonClicked = onLandmarkButtonClicked;
            ItemIndex = itemIndex;
            _defaultButtonsYPosition = _buttonsRect.anchoredPosition.y;
            InternalInitialize();
        }

        #endregion Public Methods



        #region Private Methods

        /// <summary>
        /// Unsubscribes so the model's event no longer calls into a destroyed component.
        /// </summary>
        private void OnDestroy()
        {
            if (_itemModel != null)
            {
                _itemModel.PropertyChanged -= OnPropertyChanged;
            }
        }

        /// <summary>
        /// The container stays hidden behind the loading indicator until the landmark promise
        /// delivers; InitAnimations then applies the focus or unfocus state.
        /// </summary>
        private void InternalInitialize()
        {
            SetBuyButton();
            _revertButtonPrice.text = _itemModel.RevertPrice.GetCommaCurrency();
            InitButtonState(_itemModel.CurrentButtonState);
            _lastButtonState = _itemModel.CurrentButtonState;
            _landmarkObjectContainer.SafeSetActive(false);
            _spriteLoadingIndicator.SafeSetActive(true);
            SetupLandmarkObjectPromise(_itemModel.SpritePromise, _spriteLoadingIndicator, _landmarkObjectContainer);
            InitAnimations();
        }

        private void OnEnable()
        {
            // Skips any enable before the first disable, and any enable with no driver or no bound
            // model.
            if (!_shouldReinitializeAnimations || _buttonsDriver == null || _itemModel == null)
            {
                return;
            }
            InitAnimations();
        }

        private void OnDisable()
        {
            _shouldReinitializeAnimations = true;
            // Clears place/displace mode so a card that is enabled again can spin when focused.
            _inPlaceDisplaceMode = false;
        }

        private void SetButtonsEnabled(bool enable)
        {
            _buttonsDriver.gameObject.SafeSetActive(enable);
        }

        /// <summary>
        /// Puts the buttons back at their resting Y, then reapplies focus or unfocus so the
        /// landmark tweens match the model.
        /// </summary>
        private void InitAnimations()
        {
            SetButtonsEnabled(true);
            _buttonsDriver.InitializeState(_lastButtonState, _itemModel.IsEnabled);
            _shouldReinitializeAnimations = false;
            _buttonsRect.anchoredPosition = new Vector2(_buttonsRect.anchoredPosition.x, _defaultButtonsYPosition);
            if (_itemModel.IsFocused)
            {
                FocusLandmark();
            }
            else
            {
                UnfocusLandmark();
            }
        }

        /// <summary>
        /// On sale, both the original and the discounted premium price are shown; otherwise the
        /// single price goes on the buy button.
        /// </summary>
        private void SetBuyButton()
        {
            _salePriceRoot.SafeSetActive(_itemModel.MetaData.IsOnSale);
            _normalPriceRoot.SafeSetActive(!_itemModel.MetaData.IsOnSale);
            if (_itemModel.MetaData.IsOnSale)
            {
                _saleOriginalPrice.text = _itemModel.MetaData.Price.PremiumCurrency.GetCommaCurrency();
                _saleDiscountPrice.text = _itemModel.MetaData.SalePrice.PremiumCurrency.GetCommaCurrency();
            }
            else
            {
                _buyButtonPrice.text = _itemModel.MetaData.Price.PremiumCurrency.GetCommaCurrency();
            }
        }

        private void SetUpSaleBadge()
        {
            // The badge needs an unowned landmark that is on sale with a nonzero discount percent;
            // the label text is set even while the badge is hidden.
            bool showSaleBadge = !_itemModel.Data.IsOwned && _itemModel.MetaData.IsOnSale && _itemModel.MetaData.DisplayDiscountPercent != 0;
            _saleBadge.SafeSetActive(showSaleBadge);
            _saleLabel.text = _itemModel.MetaData.DisplayDiscountPercent.GetPercentageText();
        }

        private void SetupLandmarkObjectPromise(IPromise<ILoadedBuilding> spritePromise, GameObject loader, GameObject container)
        {
            // With no promise the loading indicator stays up and the container stays hidden.
            if (spritePromise == null)
            {
                return;
            }
            // Captured so a result that arrives after Reset, or after rebinding to another model,
            // is dropped.
            var requestingModel = _itemModel;
            spritePromise.Then(landmark =>
            {
                //We destroy the game object before the promise comes back sometimes
                if (this.IsNull() || _itemModel == null || _itemModel != requestingModel || landmark == null || landmark.GameObject == null)
                {
                    return;
                }
                loader.SetActive(false);
                container.gameObject.SafeSetActive(true);
                var loadedObject = landmark.GameObject;
                loadedObject.transform.SetParent(_landmarkObjectContainer.transform);
                // For an offset height of 1 with a minimum of 2 the factor is 2 / 1 = 2; a height
                // of 10 with a maximum of 5 gives 0.5, and a two-tile landmark then multiplies
                // that by 0.9, giving 0.45.
                var scaleFactor = 1.0f;
                if (landmark.BuildingOffsetData != null)
                {
                    if (landmark.BuildingOffsetData.LocalQuestOffset.y < _minimuLandmarkHeight)
                    {
                        scaleFactor = _minimuLandmarkHeight / landmark.BuildingOffsetData.LocalQuestOffset.y;
                    }
                    else if (landmark.BuildingOffsetData.LocalQuestOffset.y > _maximumLandmarkHeight)
                    {
                        scaleFactor = _maximumLandmarkHeight / landmark.BuildingOffsetData.LocalQuestOffset.y;
                    }
                }
                var typeScaleFactor = _itemModel.MetaData.NumberOfTiles == 2 ? _twoTileLandmarkScaleFactor : 1.0f;
                scaleFactor *= typeScaleFactor;
                loadedObject.transform.SetLayer(container.layer);

                //reset position//
                loadedObject.transform.localPosition = Vector3.zero;
                // Shifts the object opposite to the pivot child's local position; a pivot at (1,
                // 0, 2) puts the object at (-1, 0, -2).
                var rotationPivot = loadedObject.transform.Find(ROTATION_PIVOT_CHILD_NAME);
                if (rotationPivot != null)
                {
                    loadedObject.transform.localPosition = rotationPivot.localPosition * -1;
                }

                loadedObject.transform.localScale = new Vector3(scaleFactor, scaleFactor, scaleFactor);
                loadedObject.transform.localEulerAngles = Vector3.zero;
                loadedObject.SafeSetActive(true);
                // Animators, particle systems and trail renderers are switched off so the preview
                // stays still.
                foreach (var anim in loadedObject.GetComponentsInChildren<Animator>())
                {
                    anim.enabled = false;
                }
                foreach (var particle in loadedObject.GetComponentsInChildren<ParticleSystem>())
                {
                    particle.Stop();
                    particle.Clear();
                    particle.gameObject.SafeSetActive(false);
                }
                foreach (var renderer in loadedObject.GetComponentsInChildren<TrailRenderer>())
                {
                    renderer.enabled = false;
                }
            });
        }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // Must match the property name the model raises.
                case "CurrentButtonState":
                    SwitchButtonState(_lastButtonState, _itemModel.CurrentButtonState);
                    _lastButtonState = _itemModel.CurrentButtonState;
                    if (_itemModel.IsFocused)
                    {
                        // A focused card keeps its lock hidden and its buttons shown, as set by
                        // FocusLandmark.
                        return;
                    }
                    _itemLock.SafeSetActive(!_itemModel.Data.IsOwned);
                    SetButtonsEnabled(_itemModel.Data.IsPlaced);
                    break;
                case "IsEnabled":
                    // Only the enabled flag changed, so the state is sent again as it is, with no
                    // purchase animation.
                    _buttonsDriver.SetButtonState(_itemModel.CurrentButtonState, _itemModel.IsEnabled);
                    break;
            }
        }

        private void InitButtonState(LandmarkCardButtonType currentButtonState)
        {
            // Also updates _lastButtonState, so the next property change is compared with this
            // state.
            _lastButtonState = currentButtonState;
            _buttonsDriver.InitializeState(currentButtonState, _itemModel.IsEnabled);
        }

        private void SwitchButtonState(LandmarkCardButtonType lastButtonState, LandmarkCardButtonType currentButtonState)
        {
            // Any change away from Buy counts as a purchase, whatever the new state is.
            if (lastButtonState == LandmarkCardButtonType.Buy)
            {
                PlayPurchaseAnimation();
            }
            _buttonsDriver.SetButtonState(currentButtonState, _itemModel.IsEnabled);
        }

        private void PlayPurchaseAnimation()
        {
            foreach (var particle in _purchaseParticles)
            {
                particle.Play();
            }
            //Whenever we change a tween while it is running, the leftover parts of the tween make an weird glitch, so its
            //Best to remove previous tweens asap
            _landmarkObjectContainer.transform.DOKill();
            // Spins from the current angle to the base plus the purchase rotation; FastBeyond360
            // keeps the extra full turns instead of taking the shortest path.
            _landmarkObjectContainer.transform.DOLocalRotate(new Vector3(0f, _landmarkBaseYRotation + _landmarkPurchaseYRotation, 0f), _landmarkPurchaseTweenTime, RotateMode.FastBeyond360).OnComplete(PurchaseAnimationCallback);
        }

        private void PurchaseAnimationCallback()
        {
            StartCoroutine(PurchaseAnimationEnd());
        }

        /// <summary>
        /// This coroutine is not stored in _buildingTweenCoroutine, so start and stop requests do
        /// not cancel its pause.
        /// </summary>
        private IEnumerator PurchaseAnimationEnd()
        {
            yield return new WaitForSeconds(_landmarkPurchaseStopTime);
            if (_itemModel.IsFocused)
            {
                RotateTween();
            }
            else
            {
                StoppingTween();
            }
        }

        private void StartBuildingTween()
        {
            if (_buildingTweenCoroutine != null)
            {
                StopCoroutine(_buildingTweenCoroutine);
            }
            _buildingTweenCoroutine = StartCoroutine(BuildingStartTween());
        }

        private IEnumerator BuildingStartTween()
        {
            // Existing tweens on both transforms are killed before the delay, so the spin and the
            // scale start from a clean state.
            _landmarkObjectContainer.transform.DOKill();
            _placedBadge.transform.DOKill();
            //Wait 5 Frames to try and avoid the FrameRateManager deviding a frame between moving the camera and zooming in on the tween, 
            //resulting in false horizon while zooming in
            yield return new WaitForFrameCount(5);
            RotateTween();
            ScaleUpTween();
        }

        private void RotateTween()
        {
            // Adds a full turn to the current angle and restarts it forever at linear ease, giving
            // a constant-speed spin until it is killed.
            _landmarkObjectContainer.transform.DOLocalRotate(_landmarkObjectContainer.transform.localRotation.eulerAngles + new Vector3(0, 360, 0), _landmarkRotationTween, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(-1, LoopType.Restart);
        }

        private void ScaleUpTween()
        {
            _landmarkObjectContainer.transform.DOScale(_landmarkFocusScale, _landmarkScaleTween);
            _placedBadge.transform.DOScale(_landmarkFocusScale, _landmarkScaleTween);
            _placedBadge.transform.DOLocalMoveZ(PLACED_BADGE_FOCUSED_Z_POSITION, _landmarkScaleTween);
        }

        /// <summary>
        /// Returns the angle to the base, the scales to 1 and the badge to its unfocused Z, all
        /// over _landmarkScaleTween.
        /// </summary>
        private void StoppingTween()
        {
            _landmarkObjectContainer.transform.DOLocalRotate(new Vector3(0, _landmarkBaseYRotation, 0), _landmarkScaleTween);
            _landmarkObjectContainer.transform.DOScale(1, _landmarkScaleTween);
            _placedBadge.transform.DOScale(1, _landmarkScaleTween);
            _placedBadge.transform.DOLocalMoveZ(PLACED_BADGE_UNFOCUSED_Z_POSITION, _landmarkScaleTween);

        }

        /// <summary>
        /// Always starts the stop sequence, even when no coroutine was running.
        /// </summary>
        private void StopBuildingTween()
        {
            if (_buildingTweenCoroutine != null)
            {
                StopCoroutine(_buildingTweenCoroutine);
            }
            _buildingTweenCoroutine = StartCoroutine(BuildingStopTween());
        }

        private IEnumerator BuildingStopTween()
        {
            _landmarkObjectContainer.transform.DOKill();
            _placedBadge.transform.DOKill();
            //Wait 5 Frames to try and avoid the FrameRateManager deviding a frame between moving the camera and zooming in on the tween, 
            //resulting in false horizon while zooming in
            yield return new WaitForFrameCount(5);
            StoppingTween();
        }
        #endregion Private Methods

    }

}
