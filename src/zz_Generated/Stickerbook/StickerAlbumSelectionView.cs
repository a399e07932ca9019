/*
 * Album carousel that instantiates one button per visible album from a hidden template, hooks each
 * into the scroll snapper and tracks the centred album in _lastActive. IUIPanel calls are turned
 * into signals for the mediator, which drives showing, asset loading and selection. A press on an
 * album that is not current snaps to it. A press on the current album, once its assets have
 * loaded, raises OnAlbumSelected. Buttons are built once per view instance.
 */
using BoardKings.GUI.StickerBook.AnalyticsHelpers;
using BoardKings.GUI.StickerBook.Model;
using BoardKings.Utils.GUI;
using BoardKings.Utils;
using MideRel.Extensions;
using RSG;
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Utils.GUI;
using BoardKings.Utils.StrangeIOC;
using BoardKings.GUIUtils;

namespace BoardKings.StickerSystem
{
    public class StickerAlbumSelectionView : View, IUIPanel
    {
        [SerializeField]
        private ScrollSnapper _snapper;
        [SerializeField]
        private RectTransform _scroller;
        [SerializeField]
        private StickerAlbumButtonView _albumButtonPrefab;
        [SerializeField]
        private BKLayoutGroup _layoutGroup;
        [SerializeField]
        private GameObject _ExitButton;

        public readonly Signal<string> OnInitSignal = new Signal<string>();
        public readonly Signal<string> OnOpenSignal = new Signal<string>();
        public readonly Signal<bool> OnCloseSignal = new Signal<bool>();

        public event Action<StickerBookOpenAlbumContext> OnAlbumSelected;

        private List<StickerAlbumButtonView> _buttons = new List<StickerAlbumButtonView>();

        private bool _isInitialized;

        /// <summary>
        /// Index of the album treated as current. It is set to the last Active album while the
        /// buttons are built, then updated by snapper changes, forced indices and presses.
        /// </summary>
        private int _lastActive;
        /// <summary>
        /// First album in the Active state. It picks the default selection and is the only album
        /// shown during the first-time flow.
        /// </summary>
        private StickerAlbumButtonView _firstActiveAlbum;

        protected override void Awake()
        {
            base.Awake();
            // The template stays hidden; each instance is activated explicitly in
            // CreateNewAlbumButton.
            _albumButtonPrefab.gameObject.SetActive(false);
        }

        public void Open(object context)
        {
            OnOpenSignal.Dispatch(context as string);
        }

        /// <summary>
        /// Any context that is not a boxed bool, null included, closes without the immediate flag.
        /// </summary>
        public void Close(object context)
        {
            bool immediate = false;
            if (context is bool)
            {
                immediate = (bool)context;
            }

            Close(immediate);
        }

        /// <summary>
        /// The context is cast directly, so anything other than a string or null throws.
        /// </summary>
        public void Initialize(object context)
        {
            OnInitSignal.Dispatch((string)context);
        }

        public void Initialize(List<StickerAlbumViewModel> albums, int forceSelectionIndex)
        {
            // Guard so buttons and snapper listeners are added only once per view instance.
            if (_isInitialized)
            {
                return;
            }

            _isInitialized = true;

            for (int i = 0; i < albums.Count; ++i)
            {
                StickerAlbumButtonView albumItem = CreateNewAlbumButton(albums[i], i);
                _buttons.Add(albumItem);

                // Without a forced index the first active album starts selected; with one, only
                // the button at that index does. For example, forcing 2 with albums Closed,
                // Active, Active selects only button 2, because button 1 gets false from the first
                // branch.
                if (_firstActiveAlbum == null && albums[i].Definition.State == StickerAlbumStateType.Active)
                {
                    _firstActiveAlbum = albumItem;
                    albumItem.SetAsSelected(forceSelectionIndex < 0 || i == forceSelectionIndex);
                }
                else
                {
                    albumItem.SetAsSelected(i == forceSelectionIndex);
                }
            }

            _layoutGroup.PerformLayout();

            // Each snap change updates _lastActive and, through the per-button listeners, each
            // button's selected look.
            _snapper.ItemChanged.AddListener(OnSnapperAtNewItem);
            _snapper.Initialize(_buttons.Cast<ISnappingListItem>().ToList());
        }

        public void ShowAllAlbums()
        {
            if (_buttons.IsNullOrEmpty<StickerAlbumButtonView>())
            {
                return;
            }

            foreach (StickerAlbumButtonView button in _buttons)
            {
                button.gameObject.SafeSetActive(true);
            }
        }

        /// <summary>
        /// Returns null and hides nothing when there are no buttons or no active album; otherwise
        /// every other button is hidden.
        /// </summary>
        public StickerAlbumButtonView ShowOnlyFirstActiveAlbum()
        {
            if (_buttons.IsNullOrEmpty<StickerAlbumButtonView>() || _firstActiveAlbum == null)
            {
                return null;
            }

            foreach (var button in _buttons)
            {
                button.gameObject.SafeSetActive(false);
            }

            _firstActiveAlbum.gameObject.SafeSetActive(true);
            return _firstActiveAlbum;
        }

        private StickerAlbumButtonView CreateNewAlbumButton(StickerAlbumViewModel album, int index)
        {
            StickerAlbumDefinition albumDef = album.Definition;

            // Instances are parented under the layout group so PerformLayout positions them.
            StickerAlbumButtonView albumItem = Instantiate<StickerAlbumButtonView>(_albumButtonPrefab, _layoutGroup.transform);
            albumItem.gameObject.SetActive(true);
            albumItem.Initialize(albumDef.State, index, albumDef.AlbumId);
            albumItem.SetPressCallback((isReady) =>
            {
                OnAlbumPressed(albumDef.AlbumId, isReady);
            });
            // Each button listens for snapper changes and selects itself when the new index equals
            // its own.
            _snapper.ItemChanged.AddListener(albumItem.OnSelectionChanged);

            // Because this runs for every album, _lastActive ends at the last Active album, not
            // the first. For example, Active albums at 1 and 4 leave it at 4.
            if (albumDef.State == StickerAlbumStateType.Active)
            {
                _lastActive = index;
            }

            return albumItem;
        }

        public void Close(bool immediate = false)
        {
            OnCloseSignal.Dispatch(immediate);
        }

        public void SetAssets(IStickerBookAssetProvider assetProvider)
        {
            foreach (StickerAlbumButtonView button in _buttons)
            {
                button.LoadAssets(assetProvider.GetAlbumSelectionAssets(button.Id));
            }
        }

        /// <summary>
        /// Without a forced index the content jumps to _lastActive. A forced index is clamped to
        /// the button range, so 7 with five buttons becomes 4. That button is then selected and the
        /// snapper snaps to it.
        /// </summary>
        public void SetActiveState(bool state, int forceIndex = -1)
        {
            gameObject.SetActive(state);

            if (state)
            {
                if (forceIndex < 0)
                {
                    _snapper.ApplyContentPositionToIndex(_lastActive);
                }
                else
                {
                    int index = Mathf.Clamp(forceIndex, 0, _buttons.Count - 1);
                    _snapper.ApplyContentPositionToIndex(index);
                    _buttons[index].SetAsSelected(true);
                    _snapper.SnapToItemIndex(index, true);
                }
            }
        }

        public void SetEnabledScrolling(bool enabled)
        {
            _snapper.SetScrollActiveState(enabled);
        }

        public void SetEnabledExitButton(bool enabled)
        {
            _ExitButton.SafeSetActive(enabled);
        }

        /// <summary>
        /// A press on an album other than the current one only snaps to it and marks it current.
        /// The album opens only when it is already current and its assets have loaded.
        /// </summary>
        private void OnAlbumPressed(string albumId, bool isReady)
        {
            var target = _buttons.First(button => button.Id == albumId);
            var index = target.Index;

            if (index != _lastActive)
            {
                _snapper.SnapToItemIndex(index, false);
                OnSnapperAtNewItem(index);
            }
            else
            {
                if (isReady == true)
                {
                    // Every album opened from this screen uses the StoryTeller trigger type.
                    OnAlbumSelected.SafeInvoke(new StickerBookOpenAlbumContext(albumId, StickerBookOpenAlbumTriggerType.StoryTeller));
                }
            }
        }

        public void OnSnapperAtNewItem(int itemIndex)
        {
            _lastActive = itemIndex;
        }

        /// <summary>
        /// Divides the current scale rather than setting it, so the effect compounds if this is
        /// called more than once.
        /// </summary>
        public void AdjustUIToScreenSize(ICanvasScreenManager canvasScreenManager)
        {
            transform.localScale /= canvasScreenManager.GoldenAspectRatio;
        }

        /// <summary>
        /// Clears every button's selected look before opening; with a forced index, SetActiveState
        /// then reselects that button.
        /// </summary>
        public void ResetButtons()
        {
            foreach (StickerAlbumButtonView button in _buttons)
            {
                button.SetAsSelected(false);
            }
        }
    }
}
