/*
 * Runs a paged help popup whose pages each have their own Animator. Changing page moves a page
 * into a temporary container and fires a Next or Prev trigger on the content animator. When that
 * animator's BasicAnimationState signals a state entry, OnContentTransitionEnd shows only the
 * current page and puts it back in the main container. With auto-paging on, entering a page's
 * animation starts a timer that advances to the next page.
 */
using System.Collections;
using BoardKings.Utils.Animation;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.Popup
{
	public abstract class BasePopupHelpView : PopupView
    {
        /// <summary>
        /// Hashed once so triggers and states are set without string lookups.
        /// </summary>
        private static readonly int PrevAnimationHash = Animator.StringToHash("Prev");
        private static readonly int NextAnimationHash = Animator.StringToHash("Next");
        private static readonly int DefaultPageAnimation = Animator.StringToHash("Default");
        private static readonly int ReplayPageHash = Animator.StringToHash("Replay");

        [SerializeField]
        private Animator[] _pages;

        [SerializeField]
        private bool _autoPage;

        [SerializeField]
        private Animator _contentAnimator;

        [SerializeField]
        private Transform _mainContainer;

        [SerializeField]
        private Transform _tempContainer;

        [SerializeField]
        private Button _nextButton;

        [SerializeField]
        private Button _prevButton;

        [SerializeField]
        private Image[] _pageMarkers;

        [SerializeField]
        private Color _pageMarkerEnabledColor;

        [SerializeField]
        private Color _pageMarkerDisabledColor;

        private int _currPageIndex;
        private BasicAnimationState _animationBehaviour;
        private Coroutine _autoPageRoutine;
        /// <summary>
        /// Animator state hash to play for each page, indexed by page number; it must have an entry
        /// for every page.
        /// </summary>
        protected abstract int[] PageAnimations
        {
            get;
        }

        /// <summary>
        /// The listener is added on each show and removed on close, so handlers do not pile up
        /// across repeated shows.
        /// </summary>
        protected override void OnShown()
        {
            base.OnShown();
            ResetView();
            _animationBehaviour = _contentAnimator.GetBehaviour<BasicAnimationState>();
            if (_animationBehaviour != null)
            {
                _animationBehaviour.EnterSignal.AddListener(OnContentTransitionEnd);
            }
        }

        protected override void OnClosed()
        {
            base.OnClosed();
            if (_animationBehaviour != null)
            {
                _animationBehaviour.EnterSignal.RemoveListener(OnContentTransitionEnd);
            }
        }

        /// <summary>
        /// Needs at least one page and a page marker for every page, because SetPagesActiveState
        /// indexes both arrays by page.
        /// </summary>
        private void ResetView()
        {
            _currPageIndex = 0;
            _pages[_currPageIndex].transform.SetParent(_mainContainer, false);
            SetPagesActiveState();
            SetButtonsInteractability();
            PlayCurrentState();
        }

        private void SetButtonsInteractability()
        {
            _nextButton.interactable = _currPageIndex < _pages.Length - 1;
            _prevButton.interactable = _currPageIndex > 0;
        }

        /// <summary>
        /// Wraps with modulo, so with 3 pages, page 2 goes to page 0. The Next button is disabled
        /// on the last page, but auto-paging calls this from there and restarts at the first page.
        /// </summary>
        public void MoveToNextPage()
        {
            int newPage = (_currPageIndex + 1) % _pages.Length;
            _pages[newPage].transform.SetParent(_tempContainer, false);
            _pages[newPage].gameObject.SetActive(true);
            _contentAnimator.SetTrigger(NextAnimationHash);

            // The outgoing page is set back to its default state before the new page's animation
            // plays.
            _pages[_currPageIndex].Play(DefaultPageAnimation);
            _currPageIndex = newPage;

            PlayCurrentState();

            SetButtonsInteractability();
        }

        /// <summary>
        /// Does nothing on the first page. Otherwise the current page goes to the temp container
        /// and the previous one to the main container.
        /// </summary>
        public void MoveToPrevPage()
        {
            if (_currPageIndex == 0)
            {
                return;
            }
            _pages[_currPageIndex].transform.SetParent(_tempContainer, false);
            _pages[_currPageIndex - 1].transform.SetParent(_mainContainer, false);
            _pages[_currPageIndex - 1].gameObject.SetActive(true);
            _contentAnimator.SetTrigger(PrevAnimationHash);

            _pages[_currPageIndex].Play(DefaultPageAnimation);
            _currPageIndex--;

            PlayCurrentState();

            SetButtonsInteractability();
        }

        /// <summary>
        /// Stops any pending auto-page timer so an earlier page cannot advance the popup.
        /// Auto-paging needs both the flag and a BasicAnimationState on the page.
        /// </summary>
        private void PlayCurrentState()
        {
            if(_autoPageRoutine != null)
            {
                StopCoroutine(_autoPageRoutine);
            }

            var currentBehavior = _pages[_currPageIndex].GetBehaviour<BasicAnimationState>();
            var isAutoAnimation = currentBehavior != null && _autoPage;

            if (isAutoAnimation)
            {
                // The lambda reads _currPageIndex when the signal fires, then waits for the length
                // of that page's current state on layer 0.
                currentBehavior.EnterSignal.AddOnce((a, b, c) => {
                    _autoPageRoutine = StartCoroutine(WaitToAutoPage(_pages[_currPageIndex].GetCurrentAnimatorStateInfo(0).length));
                });
            }
            
            // Replay is set only for pages that are not auto-paged.
            _pages[_currPageIndex].SetBool(ReplayPageHash, !isAutoAnimation);
            _pages[_currPageIndex].Play(PageAnimations[_currPageIndex]);
        }

        private IEnumerator WaitToAutoPage(float time)
        {
            yield return new WaitForSeconds(time);
            MoveToNextPage();
        }

        private void SetPagesActiveState()
        {
            for (int i = 0; i < _pages.Length; i++)
            {
                _pages[i].gameObject.SetActive(i == _currPageIndex);
                _pageMarkers[i].color = i == _currPageIndex ? _pageMarkerEnabledColor : _pageMarkerDisabledColor;
            }
        }

        /// <summary>
        /// The signal's arguments are not used.
        /// </summary>
        private void OnContentTransitionEnd(Animator arg1, AnimatorStateInfo arg2, int arg3)
        {
            SetPagesActiveState();
            _pages[_currPageIndex].transform.SetParent(_mainContainer, false);
        }
    }
}
