/*
 * Plays tutorial content in two layers. An AnimationAct is one act. A coroutine steps through its
 * pages at fixed intervals, and each page slides or fades in while the previous page animates out.
 * Page markers are dimmed or lit to match. The act dispatches ActEnded after running past its last
 * page, unless it is looped. MissionQuestTutorialController builds on the base tutorial
 * controller: it colours the panel from definitions and fades the panel in and out. When advancing
 * it hides the finished act, after an optional cross-fade delay, and then plays the next act,
 * restarts or ends.
 */
using System;
using System.Collections;
using BoardKings.Platformer;
using BoardKings.Utils;
using BoardKings.GUI.Tutorials.Common;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Extensions = MideRel.Extensions;

namespace BoardKings.GUI.MissionQuest.Tutorial
{

    public class AnimationAct : MonoBehaviour, IAnimationAct
    {
        /// <summary>
        /// Alpha for markers of pages not currently shown; the current page's marker uses full
        /// alpha.
        /// </summary>
        private const float MARKER_OFF_ALPHA = 0.3f;
        private const float MARKER_ON_ALPHA = 1.0f;

        [Serializable]
        private enum ActAnimationType
        {
            Move,
            Fade,
        }

        [SerializeField] private UnityEngine.Animation[] _pages;
        [SerializeField] private Image[] _pageMarkings;
        [SerializeField] private float _animationsDuration;
        [SerializeField] private float _animationSwitchDuration;
        [SerializeField] private ActAnimationType _actAnimationType;
        [SerializeField] private float _crossFadeMultiplier;

        /// <summary>
        /// Filled in Inizialize in the same order as _pages, so one index refers to the same page
        /// in all three collections.
        /// </summary>
        private readonly System.Collections.Generic.List<RectTransform> _pagesRectTransforms = new System.Collections.Generic.List<RectTransform>();
        private readonly System.Collections.Generic.List<CanvasGroup> _pagesCanvasGroups = new System.Collections.Generic.List<CanvasGroup>();

        private int _currentPage;
        private bool _looped;

        private Coroutine _actCoroutine;

        public strange.extensions.signal.impl.Signal ActEnded = new strange.extensions.signal.impl.Signal();

        public strange.extensions.signal.impl.Signal ActEndedSignal { get { return ActEnded; } }

        public void Inizialize(bool looped = false)
        {
            // Starting at -1 means the first FlipPage has no outgoing page to animate.
            _currentPage = -1;
            _looped = looped;

            foreach (var page in _pages)
            {
                GameObjectUtils.SafeSetActive(page.gameObject, false);
                // needed legacy to use .Stop, .Sample, etc
                page.clip.legacy = true;
                _pagesRectTransforms.Add(page.GetComponent<RectTransform>());
                _pagesCanvasGroups.Add(page.GetComponent<CanvasGroup>());
            }

            // Puts every page in its starting pose (off to the right, or transparent) so the first
            // in-tween has somewhere to come from.
            ResetAllPages();

            foreach (var pageMarking in _pageMarkings)
            {
                pageMarking.color = GetNewMarkerAlpha(pageMarking, MARKER_OFF_ALPHA);
            }
        }

        /// <summary>
        /// Any running act coroutine is stopped first, so two loops never flip pages at the same
        /// time.
        /// </summary>
        public void StartAct(int startIndex = 0)
        {
            if (_actCoroutine != null)
            {
                StopAllCoroutines();
                _actCoroutine = null;
            }
            ShowHideMarkers(true);
            _actCoroutine = StartCoroutine(ActLoop(startIndex));
        }

        public void CancelAct()
        {
            // Stops the loop and resets page positions or alpha without dispatching ActEnded.
            StopAllCoroutines();
            ResetAllPages();
        }

        private void FlipPage(int toPage)
        {
            if (toPage > _pages.Length || toPage == _currentPage)
            {
                return;
            }

            if (_currentPage >= 0 &&
                _currentPage < _pages.Length)
            {
                var delayedHideIndex = _currentPage;
                Tweener outTweener = MakeDoTweenOut(_currentPage);
                // The outgoing page is deactivated and reset only when its out-tween completes, so
                // it stays visible while the next page comes in.
                outTweener.onComplete = () =>
                                        {
                                            GameObjectUtils.SafeSetActive(_pages[delayedHideIndex].gameObject, false);
                                            ResetDoTweens(delayedHideIndex);
                                        };

                // A target equal to the page count means running past the end: the current page
                // animates out and no new page is shown.
                if (toPage == _pages.Length)
                {
                    return;
                }

                if (_pageMarkings.Length > 0 &&
                    _currentPage < _pageMarkings.Length)
                {
                    _pageMarkings[_currentPage].color = GetNewMarkerAlpha(_pageMarkings[_currentPage], MARKER_OFF_ALPHA);
                }
            }

            GameObjectUtils.SafeSetActive(_pages[toPage].gameObject, true);
            MakeDoTweenIn(toPage);

            if (_pageMarkings.Length > 0)
            {
                _pageMarkings[toPage].color = GetNewMarkerAlpha(_pageMarkings[toPage], MARKER_ON_ALPHA);
            }

            _currentPage = toPage;
        }

        private Tweener MakeDoTweenIn(int index)
        {
            RectTransform rectTransform = _pagesRectTransforms[index];
            CanvasGroup canvasGroup = _pagesCanvasGroups[index];
            switch (_actAnimationType)
            {
                case ActAnimationType.Move:
                    return rectTransform.DOAnchorPosX(0, _animationSwitchDuration);
                case ActAnimationType.Fade:
                    return canvasGroup.DOFade(1, _animationSwitchDuration);
                default:
                    return null;
            }
        }

        private Tweener MakeDoTweenOut(int index)
        {
            RectTransform rectTransform = _pagesRectTransforms[index];
            CanvasGroup canvasGroup = _pagesCanvasGroups[index];
            switch (_actAnimationType)
            {
                case ActAnimationType.Move:
                    // Move slides the page left by width times the multiplier: with width 800 and
                    // multiplier 1 it goes to -800. Fade divides the duration, so 0.4 s with a
                    // multiplier of 2 fades out in 0.2 s.
                    return rectTransform.DOAnchorPosX(rectTransform.rect.width * -_crossFadeMultiplier, _animationSwitchDuration);
                case ActAnimationType.Fade:
                    return canvasGroup.DOFade(0, _animationSwitchDuration / _crossFadeMultiplier);
                default:
                    return null;
            }
        }

        private void ResetDoTweens(int index)
        {
            RectTransform rectTransform = _pagesRectTransforms[index];
            CanvasGroup canvasGroup = _pagesCanvasGroups[index];
            switch (_actAnimationType)
            {
                case ActAnimationType.Move:
                    // The reset pose mirrors the out position on the right, so the next in-tween
                    // slides the page from +width × multiplier to 0.
                    rectTransform.anchoredPosition = new Vector2(rectTransform.rect.width * _crossFadeMultiplier, 0);
                    break;
                case ActAnimationType.Fade:
                    canvasGroup.alpha = 0;
                    break;
            }
        }

        private void ShowHideMarkers(bool showHide)
        {
            if (_pageMarkings.Length > 0)
            {
                // The markers are shown or hidden through the parent of the first marker, so they
                // are expected to share that parent.
                GameObjectUtils.SafeSetActive(_pageMarkings[0].transform.parent.gameObject, showHide);
            }
        }

        private void ResetAllPages()
        {
            for (int i = 0; i < _pages.Length; i++)
            {
                ResetDoTweens(i);
            }
        }

        private Color GetNewMarkerAlpha(Image marker, float alpha)
        {
            // Only the alpha changes; the marker keeps its red, green and blue values.
            return new Color(marker.color.r, marker.color.g, marker.color.b, alpha);
        }

        private IEnumerator ActLoop(int startIndex)
        {
            // With 3 pages and start 0, pages 0, 1 and 2 are flipped with a wait after each. The
            // loop exits at index 3, and FlipPage(3) then animates the last page out before
            // ActEnded fires. When looped, the index wraps to 0 and the loop never exits.
            while (startIndex < _pages.Length || _looped)
            {
                if (startIndex == _pages.Length)
                {
                    startIndex = 0;
                }
                FlipPage(startIndex);
                startIndex++;

                yield return new WaitForSeconds(_animationsDuration);
            }

            ShowHideMarkers(false);
            FlipPage(startIndex);
            ActEnded.Dispatch();
            _actCoroutine = null;
        }
    }

    public class MissionQuestTutorialController : PlainTutorialController
    {
        private const float SHOW_HIDE_DELAY = 0.51f;

        [SerializeField] private CanvasGroup _panelCanvasGroup;

        [SerializeField] private GameObject _closeButton;

        [SerializeField] private bool _crossFadeActs;
        [SerializeField] private float _crossFadeDuration;

        [SerializeField] private Image _backgroundImage;
        [SerializeField] private Image _closeButtonImage;
        [SerializeField] private Image _closeButtonBackground;
        [SerializeField] private Image _closeButtonX;

        private Tweener _tweener;

        public void Initialize(PlatformerTutorialDefinitions bundle)
        {
            // With no acts defined, nothing is initialised and the tutorial colours are not
            // applied.
            if (Extensions.CollectionExtensions.IsNullOrEmpty(bundle.AnimationActs))
            {
                return;
            }

            Initialize(bundle.AnimationActs);
            SetTutorialColors(bundle);
        }

        public void ShowHidePanel(bool showHide, bool immediate, bool showCloseButton = true)
        {
            GameObjectUtils.SafeSetActive(_closeButton, showCloseButton);
            if (immediate)
            {
                GameObjectUtils.SafeSetActive(_panelCanvasGroup.gameObject, showHide);
                _panelCanvasGroup.alpha = (showHide ? 1 : 0);
            }
            else
            {
                // The panel is activated before fading in so the fade is visible. On a hide it
                // stays active until the fade completes and is then deactivated.
                if (showHide)
                {
                    GameObjectUtils.SafeSetActive(_panelCanvasGroup.gameObject, true);
                }
                _panelCanvasGroup.DOFade((showHide ? 1 : 0), SHOW_HIDE_DELAY).OnComplete(() =>
                    {
                        ShowHideCanvasGroupObject(showHide); 
                    });
            }
        }

        public void OnCloseButtonClicked()
        {
            StopCurrentAct();
            TutorialEndedSignal.Dispatch();
        }

        private void SetTutorialColors(PlatformerTutorialDefinitions bundle)
        {
            _backgroundImage.color = bundle.TutorialBackground;
            _closeButtonImage.color = bundle.TutorialCloseButton;
            _closeButtonBackground.color = bundle.TutorialCloseButtonBackground;
            _closeButtonX.color = bundle.TutorialCloseButtonX;
        }

        private void ShowHideCanvasGroupObject(bool showHide)
        {
            GameObjectUtils.SafeSetActive(_panelCanvasGroup.gameObject, showHide);
        }

        protected override void PlayNextAct()
        {
            // Post-increment: delayedHideIndex is the act that just finished, and _currentAct now
            // points to the next one.
            var delayedHideIndex = _currentAct++;
            if (_currentAct == _totalActsToBePlayed)
            {
                // After the last act the sequence either restarts with the same act count or
                // signals that the tutorial has ended.
                if (_loopActs)
                {
                    StartTutorialSequence(_totalActsToBePlayed, true);
                }
                else
                {
                    TutorialEndedSignal.Dispatch();
                }
            }
            else
            {
                // With cross-fading, the finished act stays active for _crossFadeDuration while
                // the next act starts. For example, finishing act 1 of 3 plays act 2 and hides act
                // 1 after the delay.
                _delayedDispatcher.Dispatch(
                    () => GameObjectUtils.SafeSetActive(_acts[delayedHideIndex].gameObject, false),
                    _crossFadeActs ? _crossFadeDuration : 0.0f);
                PlayCurrentAct();
            }
        }
    }
}
