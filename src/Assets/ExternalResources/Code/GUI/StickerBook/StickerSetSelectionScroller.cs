/*
 * Wraps the set scroller content in a panel that animates in and out, forwarding selection and
 * drag events to its owner. ShowScroller and HideScroller use the GameObject's active state as
 * their guard, so repeated calls resolve immediately. While the show animation runs, scrolling is
 * disabled and selections are dropped. Hiding disables scrolling, waits for the animation, then
 * clears the content selection and deactivates the object. AdjustUIToScreenSize rescales
 * components by the inverse of the canvas golden aspect ratio.
 */
using System;
using BoardKings.GUI.StickerBook.Model;
using BoardKings.StickerSystem;
using BoardKings.Stickerbook.Minigames;
using BoardKings.Utils;
using BoardKings.Utils.Animation;
using BoardKings.Utils.DelayDispatch;
using Utils.GUI;
using MideRel.Extensions;
using RSG;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.StickerBook
{
    public class StickerSetSelectionScroller : MonoBehaviour, IScreenUIAdjustable
    {
        [SerializeField]
        private StickerSetScrollerContentController _contentController;

        [SerializeField]
        private PanelSimpleShowHideTweener _showHidePanelTweener;

        [SerializeField]
        private Transform[] _componentNeedToBeResized;

        [SerializeField]
        private Image _selectionBarImage;

        [SerializeField]
        private Image _selectionCircleImage;

        /// <summary>
        /// True from the start of a show until a hide completes.
        /// </summary>
        private bool _isVisible;
        /// <summary>
        /// True while the show animation runs. Selections arriving during that window are dropped.
        /// </summary>
        private bool _inAnimation;

        public bool IsVisible
        {
            get { return _isVisible; }
        }

        public event Action<int> OnSetSelected;
        public event Action OnSetDragged;

        /// <summary>
        /// Subscribes to content events. The object stays active only if ShowScroller has already
        /// made it visible.
        /// </summary>
        public void Start()
        {
            _contentController.ItemSelected.AddListener(OnItemSelected);
            _contentController.DragStarted += () => { OnSetDragged.SafeInvoke(); };
            if (!_isVisible)
            {
                gameObject.SafeSetActive(false);
            }
        }

        public void Initialize(StickerAlbumViewModel viewModel, IDelayedDispatcher delayedDispatcher,
            IStickerBookAssetProvider assetProvider)
        {
            _contentController.Initialize(viewModel.Sets, delayedDispatcher, assetProvider, viewModel.Definition.AlbumId);
            assetProvider.GetAlbumBookAssets(viewModel.Definition.AlbumId).Then(coverBundle =>
            {
                _selectionBarImage.color = coverBundle.CoverColor;
                _selectionCircleImage.color = coverBundle.CoverColor;
            });
        }
        
        public void RefreshSets(StickerAlbumViewModel viewModel, LuckyStickerMiniGameAssets minigameAssets)
        {
            _contentController.RefreshSets(viewModel.Sets, minigameAssets);
        }

        public void RefreshBadge(StickerSetViewModel setViewModel)
        {
            _contentController.RefreshSetBadge(setViewModel);
        }
        
        public void CleanUp()
        {
            _contentController.CleanUp();
        }

        private void OnItemSelected(int selectedItemIndex)
        {
            if (_inAnimation)
            {
                return;
            }
            OnSetSelected.SafeInvoke(selectedItemIndex);
        }

        /// <summary>
        /// If the panel is already active, it resolves at once without reselecting.
        /// </summary>
        public IPromise ShowScroller(int startingIndex)
        {
            if (gameObject.activeInHierarchy)
            {
                return Promise.Resolved();
            }
            
			_inAnimation = true;
			_isVisible = true;
			gameObject.SafeSetActive(true);
			// Snaps straight to the starting index, then locks scrolling until the animation
			// finishes.
			_contentController.SelectItem(startingIndex, true);
			_contentController.EnableDisableScroller(false);
			// Finally runs whether the animation resolves or rejects, so _inAnimation is always
			// cleared.
			return AnimateShowHideBar(true).Finally(() =>
            {
                _inAnimation = false;
                _contentController.EnableDisableScroller(true);
            });
        }

        public IPromise HideScroller(bool immediate = false)
        {
            if (!gameObject.activeInHierarchy)
            {
                return Promise.Resolved();
            }
            
            // Shared end state for both immediate and animated hides: clears flags and the current
            // selection, snaps the tweener, and deactivates the object.
            var finalHideAction = new Action(() =>
            {
                _inAnimation = false;
                _isVisible = false;
                _contentController.Deselect();
                SnapToShowHide(true);
                gameObject.SafeSetActive(false);
            });
            
            if (immediate)
            {
                finalHideAction.SafeInvoke();
                return Promise.Resolved();
            }
            
            // Scrolling stays disabled while hiding.
            _contentController.EnableDisableScroller(false);
            return AnimateShowHideBar(false).Finally(finalHideAction);
        }

        public void SelectSet(int nextPaperIndex)
        {
            _contentController.SelectItem(nextPaperIndex);
        }

        public void EnableDisableScroller(bool isEnabled)
        {
            _contentController.EnableDisableScroller(isEnabled);
        }

        public void AdjustUIToScreenSize(ICanvasScreenManager canvasScreenManager)
        {
            // For example, a golden aspect ratio of 1.25 gives a scale of 0.8.
            float scaleFactor = 1f / canvasScreenManager.GoldenAspectRatio;
            Vector3 newScale = new Vector3(scaleFactor, scaleFactor, 1f);
            for (int i = 0; i < _componentNeedToBeResized.Length; i++)
            {
                _componentNeedToBeResized[i].localScale = newScale;
            }

            Vector2 old = _selectionBarImage.rectTransform.sizeDelta;
            // The selection bar is scaled only vertically, so it keeps its full width.
            _selectionBarImage.rectTransform.localScale = new Vector3(1f, scaleFactor, 1f);
        }

        private IPromise<bool> AnimateShowHideBar(bool show)
        {
            return _showHidePanelTweener.AnimateShowHidePanel(show);
        }

        private void SnapToShowHide(bool show)
        {
            _showHidePanelTweener.SnapToShowHidePosition(show);
        }
    }
}
