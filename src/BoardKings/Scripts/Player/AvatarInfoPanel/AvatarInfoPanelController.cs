/*
 * Keeps a screen-space UI panel floating next to a point in the 3D world and drives its expand and
 * collapse animation. Attach wires the panel to a holder. It subscribes to the holder's anchor,
 * hide and show events, fills in the player's name and gives a profile picture loader a callback
 * that sets the sprite. Each anchor update turns the holder's pivot into a canvas position, and
 * Update eases the panel toward it every frame. Detach removes the holder subscriptions and clears
 * the references that Attach set, so the two must be called in pairs on the same holder.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using MideRel.Extensions;
using UnityEngine.UI;
using BoardKings.GameCamera;
using BoardKings.GUI.UICanvas;
using BoardKings.Player.Profile;

namespace BoardKings.Player.AvatarInfoPanel
{
    public class AvatarInfoPanelController : MonoBehaviour, IPointerClickHandler, IAvatarInfoPanelController
    {
        private const int POSITION_UPDATE_FRAME_DELAY = 1;

        [SerializeField]
        private Text _nameText;
        [SerializeField]
        private Image _profileImage;
        [SerializeField]
        private Animator _animator;

        [SerializeField]
        private string _animatorFocusTrigger = "Expand";
        [SerializeField]
        private string _animatorUnfocusTrigger = "Collapse";
        [SerializeField]
        private string _animatorResetToUnfocusedTrigger = "ResetToCollapsed";

        private IAvatarInfoPanelHolder _avatarHolder;
        private IMainUICanvas _uiCanvas;
        private RectTransform _rectTransform;
        private Camera _viewPortCamera;
        private Transform _viewPortCameraTransform;

        private bool _isFocused;

        /// <summary>
        /// Canvas position the panel is heading toward. UpdatePosition writes it and Update reads
        /// it, so the panel glides there over several frames instead of jumping.
        /// </summary>
        private Vector2 _targetScreenPosition;

        public event Action<IAvatarInfoPanelHolder> Clicked;

        public void OnPointerClick(PointerEventData eventData)
        {
            // Passes the holder rather than the panel, so listeners know which avatar was clicked.
            Clicked.SafeInvoke(_avatarHolder);
        }

        public void SetVisible(bool value)
        {
            gameObject.SetActive(value);
        }

        public bool IsVisible
        {
            get
            {
                return gameObject.activeSelf;
            }
        }

        public void SetFocused(bool value)
        {
            // Returning early here means a repeated call with the same value fires no animator
            // trigger, so the animation is not restarted.
            if (_isFocused == value)
            {
                return;
            }

            _isFocused = value;
            
            if (_isFocused)
            {
                // Moving the panel to the end of its parent's children draws it over the other
                // panels while it is expanded.
                transform.SetAsLastSibling();
            }

            string animationTrigger = _isFocused ? _animatorFocusTrigger : _animatorUnfocusTrigger;
            _animator.SetTrigger(animationTrigger);
        }

        public bool IsFocused
        {
            get
            {
                return _isFocused;
            }
        }
        
        public void Attach(IAvatarInfoPanelHolder holder, Camera viewPortCamera, IMainUICanvas uiCanvas, BasePlayer player, IProfilePictureProvider profilePictureProvider)
        {
            _avatarHolder = holder;
            _uiCanvas = uiCanvas;
            _viewPortCamera = viewPortCamera;
            _viewPortCameraTransform = viewPortCamera.transform;
            _avatarHolder.AvatarPanelAnchorUpdated += UpdatePosition;
            _avatarHolder.AvatarPanelHidden += OnHolderRequestsHide;
            _avatarHolder.AvatarPanelShown += OnHolderRequestsShow;

            // The focus flag and the reset trigger below are both set here, so a panel taken from
            // a pool starts collapsed even if it was expanded when it was last detached.
            _isFocused = false;

            _nameText.text = player.Name;

            Action<Sprite> onProfileSpriteLoaded = (Sprite sprite) =>
            {
                _profileImage.sprite = sprite;
            };
            var profilePictureLoader = profilePictureProvider.GetProfilePictureLoader(player);
            profilePictureLoader.UpdateSprite = onProfileSpriteLoaded;
            
            _animator.SetTrigger(_animatorResetToUnfocusedTrigger);

            // A newly attached panel is drawn beneath its siblings until it is focused.
            transform.SetAsFirstSibling();
        }

        public void Detach()
        {
            _avatarHolder.AvatarPanelAnchorUpdated -= UpdatePosition;
            _avatarHolder.AvatarPanelHidden -= OnHolderRequestsHide;
            _avatarHolder.AvatarPanelShown -= OnHolderRequestsShow;
            
            _avatarHolder = null;
            _viewPortCamera = null;
            _uiCanvas = null;
            _viewPortCameraTransform = null;

            _isFocused = false;
        }
        
        private void OnHolderRequestsHide()
        {
            SetVisible(false);
        }

        private void OnHolderRequestsShow()
        {
            SetVisible(true);
        }

        public void UpdatePosition()
        {
            Vector3 pivotPosition = CalculatePivotWorldPosition();
            // This only sets the target, so the visible move is done by Update.
            _targetScreenPosition = _uiCanvas.GetCanvasPosition(_viewPortCamera, pivotPosition);
        }

        private void OnHolderUpdatedAnchor()
        {
            Vector3 pivotPosition = CalculatePivotWorldPosition();
            _targetScreenPosition = _uiCanvas.GetCanvasPosition(_viewPortCamera, pivotPosition);
        }

        protected virtual void Update()
        {
            // anchoredPosition is a Vector2 and converts implicitly to Vector3 for Lerp. At 60
            // fps, deltaTime times 10 is about 0.17, so each frame covers about a sixth of the
            // remaining gap. Lerp clamps t at 1, so at 10 fps or slower the panel snaps straight
            // to the target.
            if (_targetScreenPosition != RectTransform.anchoredPosition)
            {
                RectTransform.anchoredPosition = Vector3.Lerp(RectTransform.anchoredPosition, _targetScreenPosition, Time.deltaTime * 10f);
            }
        }

        private Vector3 CalculatePivotWorldPosition()
        {
            // Find anchor diraction
            Vector3 anchorDirection;
            // The offset is built from the camera's own axes, so "Top", "Left" and "Right" stay
            // true on screen however the camera is turned. Any anchor value not listed falls
            // through to Right.
            switch (_avatarHolder.AvatarPanelAnchor)
            {
                case AvatarPanelAnchorType.Top:
                    anchorDirection = _viewPortCameraTransform.up;
                    break;
                case AvatarPanelAnchorType.Left:
                    anchorDirection = - _viewPortCameraTransform.right;
                    break;

                case AvatarPanelAnchorType.Right:
                default:
                    anchorDirection = _viewPortCameraTransform.right;
                    break;
            }

            // Find anchored position
            Vector3 radiusVector = anchorDirection * _avatarHolder.AvatarPanelPivotDistanceRadius;
            // Example: origin (0, 1, 0), radius 2, Right anchor and camera right (1, 0, 0) give a
            // pivot of (2, 1, 0).
            return _avatarHolder.AvatarPanelPivotOrigin + radiusVector;
        }

        private RectTransform RectTransform
        {
            get
            {
                // The RectTransform is looked up lazily on first use and then cached.
                if (_rectTransform == null)
                {
                    _rectTransform = GetComponent<RectTransform>();
                }

                return _rectTransform;
            }
        }
    }
}
