/*
 * Creates, tracks and releases one avatar info panel per holder. Panels are taken from a pool of
 * the panel prefab and parented under this object. Attach and Detach pair up with the panel's own
 * Attach and Detach, and each panel's click is passed on as AvatarPanelClicked, carrying the
 * holder. Only one panel is focused at a time, and a hide-all flag is kept so that panels attached
 * while everything is hidden start out hidden.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using MideRel.Extensions;
using BoardKings.GUI.UICanvas;
using BoardKings.Player.Profile;
using BoardKings.GameCamera;

namespace BoardKings.Player.AvatarInfoPanel
{
    public class AvatarInfoPanelManager : MonoBehaviour, IAvatarInfoPanelManager
    {
        [SerializeField]
        private RootCamera _cameraSelector;
        [SerializeField]
        private AvatarInfoPanelController _avatarInfoPanelPrefab;

        /// <summary>
        /// Maps each holder to its live panel. This map is the only record of what is attached, and
        /// it is the set that the all-panels methods walk over.
        /// </summary>
        private readonly Dictionary<IAvatarInfoPanelHolder, AvatarInfoPanelController> _avatarInfoPanelByHolder = new Dictionary<IAvatarInfoPanelHolder, AvatarInfoPanelController>();

        private IAvatarInfoPanelHolder _focusedAvatarHolder;
        private FastPool _avatarInfoPanelPool;

        private bool _hideAll;

        public event Action<IAvatarInfoPanelHolder> AvatarPanelClicked;

        private void Start()
        {
            // Attach depends on this pool, so panels can only be attached after Start has run.
            _avatarInfoPanelPool = FastPoolManager.CreatePool(_avatarInfoPanelPrefab.gameObject, true);
        }

        public void SetVisibilityToAll(bool isVisible)
        {
            // The flag is kept for panels attached later. A holder's own show and hide events can
            // still change a single panel afterwards.
            _hideAll = !isVisible;

            foreach (var avatarPanel in _avatarInfoPanelByHolder.Values)
            {
                avatarPanel.SetVisible(isVisible);
            }
        }
        
        public bool IsFocusedAvatar(IAvatarInfoPanelHolder avatarHolder)
        {
            return avatarHolder == _focusedAvatarHolder;
        }

        public void FocusAvatarOfHodler(IAvatarInfoPanelHolder focusedHolder)
        {
            // Unfocus previous focused one
            foreach (var avatarPanel in _avatarInfoPanelByHolder.Values)
            {
                // Every panel is told to unfocus, including the one about to be focused. When the
                // same holder is focused again, it collapses and then expands.
                avatarPanel.SetFocused(false);
            }

            _focusedAvatarHolder = focusedHolder;

            // Focus find it`s panel
            var avatarPanelForEvent = _avatarInfoPanelByHolder[focusedHolder];

            // Focus panel if not focused yet
            avatarPanelForEvent.SetFocused(true);
        }
        
        public void UnfocusAllAvatars()
        {
            _focusedAvatarHolder = null;

            foreach (var avatarPanel in _avatarInfoPanelByHolder.Values)
            {
                avatarPanel.SetFocused(false);
            }
        }
        
        public bool IsFocusingOnSpecific
        {
            get
            {
                return _focusedAvatarHolder != null;
            }
        }

        public void Attach(IAvatarInfoPanelHolder holder, IMainUICanvas uiCanvas, BasePlayer player, IProfilePictureProvider profilePictureProvider)
        {
            if (_avatarInfoPanelByHolder.ContainsKey(holder))
            {
                throw new NotSupportedException("Only one avatar can attach per holder");
            }

            var panel = InstantiateAvatarInfoPanel();
            // Visibility is set before Attach, so a panel attached while everything is hidden
            // never appears.
            panel.SetVisible(!_hideAll);
            panel.Attach(holder, _cameraSelector.MainCamera, uiCanvas, player, profilePictureProvider);
            _avatarInfoPanelByHolder[holder] = panel;
            // The panel is positioned straight away rather than waiting for the holder's next
            // anchor update. The target is set, and Update moves the panel there over the next
            // frames.
            panel.UpdatePosition();
            
            panel.Clicked += OnAvatarPanelClick;
        }

        public void Detach(IAvatarInfoPanelHolder holder)
        {
            if (!_avatarInfoPanelByHolder.ContainsKey(holder))
            {
                throw new NotSupportedException("Cannot detach avatar from unregistered avatar holder");
            }

            var panel = _avatarInfoPanelByHolder[holder];
            // The click handler is unsubscribed before the panel goes back to the pool. Otherwise
            // a reused instance would report clicks to this manager twice.
            panel.Clicked -= OnAvatarPanelClick;
            panel.Detach();
            _avatarInfoPanelByHolder.Remove(holder);

            DestroyAvatarInfoPanel(panel);
        }

        public Action GetPositionUpdateCallback(IAvatarInfoPanelHolder avatarHolder)
        {
            // The delegate is bound to this holder's current panel. It is not updated if the
            // holder is later detached and attached again.
            Action updateCallback = _avatarInfoPanelByHolder[avatarHolder].UpdatePosition;
            return updateCallback;
        }
        
        public void UpdateAllPositions()
        {
            foreach(var panelController in _avatarInfoPanelByHolder.Values)
            {
                panelController.UpdatePosition();
            }
        }

        public void DetachAll()
        {
            // The keys are copied first because Detach removes entries from the dictionary, and
            // removing them while looping over it directly would throw.
            foreach (var holder in new List<IAvatarInfoPanelHolder>(_avatarInfoPanelByHolder.Keys))
            {
                Detach(holder);
            }
        }
        
        private void OnAvatarPanelClick(IAvatarInfoPanelHolder clickedAvatarPanelHolder)
        {
            AvatarPanelClicked.SafeInvoke(clickedAvatarPanelHolder);
        }

        private AvatarInfoPanelController InstantiateAvatarInfoPanel()
        {
            AvatarInfoPanelController avatarInfo = _avatarInfoPanelPool.FastInstantiate<AvatarInfoPanelController>(transform);
            return avatarInfo;
        }

        private void DestroyAvatarInfoPanel(AvatarInfoPanelController avatarInfoPanel)
        {
            _avatarInfoPanelPool.FastDestroy(avatarInfoPanel);
        }
    }
}
