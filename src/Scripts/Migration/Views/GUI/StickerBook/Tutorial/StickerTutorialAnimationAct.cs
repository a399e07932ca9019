/*
 * Plays a paged sticker tutorial by sliding a horizontal container of pages with DOTween so the
 * chosen page sits in view. During a slide, the new page's content is shown and the old page's
 * content is hidden only when the slide completes. Page markers are dimmed or brightened as pages
 * change, and a trigger list is filled by cloning a hidden template row for each trigger that has
 * matching assets. Inizialize must run before StartAct or CancelAct, because it caches the
 * container's start position and the page rect transforms that resets depend on. The fifth page
 * (index 4) also fades in a hand image and enables a particle object.
 */
using System.Collections.Generic;
using System.Linq;
using BoardKings.GUI.MissionQuest.Tutorial;
using BoardKings.StickerSystem;
using BoardKings.Utils;
using BoardKings.Utils.Extensions;
using DG.Tweening;
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.StickerBook.Tutorial
{
    public class StickerTutorialAnimationAct : MonoBehaviour, IAnimationAct
    {
        #region Constants

        private const float MARKER_OFF_ALPHA = 0.3f;
        private const float MARKER_ON_ALPHA = 1f;
        /// <summary>
        /// At most 8 trigger rows are created; more than 5 rows switch the layout from 32 to 10
        /// spacing.
        /// </summary>
        private const int MAX_TRIGGERS_THAT_FIT = 8;
        private const int TRIGGER_SLIM_THRESHOLD = 5;
        private const float SLIM_SPACING = 10f;
        private const float FAT_SPACING = 32f;

        #endregion

        #region Unity Inspector Variables

        [SerializeField] private UnityEngine.Animation[] _pages;
        [SerializeField] private Image[] _pageMarkings;
        [SerializeField] private float _animationSwitchDuration;
        [SerializeField] private RectTransform _pagesContainer;
        [SerializeField] private HorizontalLayoutGroup _horizontalLayoutGroup;
        [SerializeField] private VerticalLayoutGroup _triggersLayout;
        [SerializeField] private StickerTutorialTriggerView _triggerOriginal;
        [SerializeField] private Image _page5Hand;
        [SerializeField] private GameObject _page5Particle;       

        #endregion

        #region Protected, Private Methods and Fields
        
        private Signal _actEnded = new Signal();

        private int _currentPage;
        private Vector2 _pagesContainerStartPosition;
        private Tweener _activeTweener;

        private readonly List<RectTransform> _pagesRectTransforms = new List<RectTransform>();

        #endregion

        #region Public Properties
        
        /// <summary>
        /// True from the start of a page slide until its tween completes; start, cancel and reset
        /// clear it.
        /// </summary>
        public Signal ActEndedSignal { get { return _actEnded; } }        

        public int CurrentPage { get { return _currentPage; } }

        public bool IsTweening { get; private set; }

        #endregion

        #region Unity Events and Handlers

        /// <summary>
        /// Sets _currentPage to -1 to mean no page is shown yet, so the first flip snaps with zero
        /// duration instead of animating.
        /// </summary>
        public void Inizialize(bool looped = false)
        {
            _currentPage = -1;
            _pagesContainerStartPosition = _pagesContainer.localPosition;

            foreach (UnityEngine.Animation page in _pages)
            {
                // Each page's first child is its content; it stays hidden until the page is
                // flipped to.
                GameObjectUtils.SafeSetActive(page.transform.GetChild(0).gameObject, false);
                // Legacy Animation components can only play clips marked legacy.
                page.clip.legacy = true;

                _pagesRectTransforms.Add(page.GetComponent<RectTransform>());
            }

            ResetAllPages();

            foreach (Image marker in _pageMarkings)
            {
                marker.color = GetNewMarkerAlpha(marker, MARKER_OFF_ALPHA);
            }

            if (_triggerOriginal != null)
            {
                GameObjectUtils.SafeSetActive(_triggerOriginal.gameObject, false);
            }
        }

        /// <summary>
        /// Returns without changes when the layout or template is missing.
        /// </summary>
        public void SetTutorialAssets(StickerAlbumTutorialAssets tutorialAssets,  StickerTriggerData[] triggers)
        {
            if (_triggersLayout == null || _triggerOriginal == null)
            {
                return;
            }

            int counter = 0;
            foreach (StickerTriggerData triggerData in triggers)
            {
                // Matches each trigger to its asset bundle by id; triggers with no bundle, or
                // beyond the eighth created row, are skipped and not counted.
                StickerTutorialTriggerBundle assetData =
                    tutorialAssets.Triggers.FirstOrDefault(asset => asset.Id == triggerData.TriggerId);

                if (assetData == null || counter >= MAX_TRIGGERS_THAT_FIT)
                {
                    continue;
                }

                // Clones sit beside the hidden template under the same parent. E.g. 7 matched
                // triggers create 7 rows with spacing 10, while 5 rows keep spacing 32.
                var triggerView = Instantiate(_triggerOriginal, _triggerOriginal.transform.parent);
                triggerView.SetView(assetData, triggerData.TriggerDescription);
                GameObjectUtils.SafeSetActive(triggerView.gameObject, true);
                counter++;
            }

            if (counter > TRIGGER_SLIM_THRESHOLD)
            {
                _triggersLayout.spacing = SLIM_SPACING;
            }
            else
            {
                _triggersLayout.spacing = FAT_SPACING;
            }
        }

        public void StartAct(int startIndex = 0)
        {
            if (_activeTweener != null)
            {
                _activeTweener.Kill();
            }
            IsTweening = false;

            // An out-of-range index stops any tween but shows no markers and flips no page.
            if (startIndex >= _pages.Length || startIndex < 0)
            {
                return;
            }

            ShowHideMarkers(true);
            FlipPage(startIndex);
        }

        public void CancelAct()
        {
            if (_activeTweener != null)
            {
                _activeTweener.Kill();
            }
            IsTweening = false;

            // Moves the container back to its start and hides every page's content.
            ResetAllPages();
        }

        private void FlipPage(int toPage)
        {
            // Flipping to the page already shown does nothing.
            if (toPage > _pages.Length || toPage == _currentPage)
            {
                return;
            }

            UnityEngine.Animation previousPage = null;
            if (_currentPage >= 0 && _currentPage < _pages.Length)
            {
                int previousPageIndex = _currentPage;
                previousPage = _pages[previousPageIndex];

                // When a page is already shown, a target equal to the page count ends the flip
                // before any change.
                if (toPage == _pages.Length)
                {
                    return;
                }

                if (_pageMarkings.Length > 0 && _currentPage < _pageMarkings.Length)
                {
                    _pageMarkings[_currentPage].color = GetNewMarkerAlpha(_pageMarkings[_currentPage], MARKER_OFF_ALPHA);
                }
            }

            // Entering index 4 fades in the hand and particle; leaving index 4 fades them out.
            if (toPage == 4)
            {
                ShowAlpaSprites();
            }

            if (_currentPage == 4)
            {
                HideAlphaSprites();
            }

            UnityEngine.Animation page = _pages[toPage];
            GameObjectUtils.SafeSetActive(page.transform.GetChild(0).gameObject, true);

            // The step per page is the layout group's width plus its spacing; e.g. width 600,
            // spacing 20 and toPage 2 move the container to start.x minus 1240.
            float tileSizeElementDelta = _horizontalLayoutGroup.transform.RectTransform().sizeDelta.x +
                                         _horizontalLayoutGroup.spacing;
            float newPositionX = _pagesContainerStartPosition.x - (toPage * tileSizeElementDelta);

            IsTweening = true;
            // Zero duration on the first flip makes the container jump straight to the page.
            var time = _currentPage >= 0 ? _animationSwitchDuration : 0;

            _pagesContainer
                .DOAnchorPosX(newPositionX, time)
                .OnComplete(() =>
                {
                    // Hiding the old page in the completion callback keeps both pages visible
                    // while the container slides.
                    if (previousPage != null)
                    {
                        GameObjectUtils.SafeSetActive(previousPage.transform.GetChild(0).gameObject, false);
                    }

                    IsTweening = false;
                });
            
            // The marker index follows the page index, so the marker array is read at toPage
            // whenever it has any entries.
            if (_pageMarkings.Length > 0)
            {
                _pageMarkings[toPage].color = GetNewMarkerAlpha(_pageMarkings[toPage], MARKER_ON_ALPHA);
            }
            
            _currentPage = toPage;
        }

        private void ShowHideMarkers(bool showHide)
        {
            if (_pageMarkings.Length > 0)
            {
                // All markers share one parent, so toggling the first marker's parent shows or
                // hides the whole set.
                GameObjectUtils.SafeSetActive(_pageMarkings[0].transform.parent.gameObject, showHide);
            }
        }

        private void ResetAllPages()
        {
            for (int i = 0; i < _pages.Length; i++)
            {
                ResetPage(i);
            }
        }

        private Color GetNewMarkerAlpha(Image marker, float alpha)
        {
            return new Color(marker.color.r, marker.color.g, marker.color.b, alpha);
        }

        /// <summary>
        /// Every call kills the tween and snaps the container back to its start; only the content
        /// hiding depends on the index.
        /// </summary>
        private void ResetPage(int index)
        {
            var page = _pagesRectTransforms[index];

            if (_activeTweener != null)
            {
                _activeTweener.Kill();
            }

            _pagesContainer.localPosition = _pagesContainerStartPosition;            
            IsTweening = false;
            GameObjectUtils.SafeSetActive(page.transform.GetChild(0).gameObject, false);
        }

        private void HideAlphaSprites()
        {
            // Fades the hand out over 0.2 seconds and turns the particle off at once.
            _page5Hand
                .DOFade(0f, 0.2f);
            _page5Particle.SetActive(false);            
            
        }

        private void ShowAlpaSprites()
        {
            // Fades the hand to zero over 0.3 seconds, then to full over 0.2 seconds, and only
            // then enables the particle.
            _page5Hand
                .DOFade(0f, MARKER_OFF_ALPHA)
                .onComplete = () =>
                              {
                                  _page5Hand
                                      .DOFade(1f, 0.2f)
                                      .onComplete = () =>
                                                    {
                                                        _page5Particle.SetActive(true);
                                                    };
                              };
        }
        
        #endregion
    }
}
