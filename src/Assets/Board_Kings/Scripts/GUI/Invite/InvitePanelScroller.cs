/*
 * Animates the invite panel's collapsing header from the scroll position. Every rebuild request
 * sets a flag, and Update handles it at most once per frame. Each rebuild works out a header
 * height clamped between 414 and 1000 and a collapse factor from 0 at full height to 1 at minimum
 * height. That factor scales the content, fades the divider and moves the prize area. An
 * artificial offset lets the list open scrolled past the claimed prizes while the header still
 * starts fully expanded.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.Invite
{
    public class InvitePanelScroller : MonoBehaviour
    {
        private const float MIN_HEIGHT = 414;
        private const float MAX_HEIGHT = 1000;
        private const float PRIZE_TOP_OFFSET = 140;
        private const float BETWEEN_PADDING = 50;

        [SerializeField] private RectTransform _top;
        [SerializeField] private RectTransform _middle;
        [SerializeField] private RectTransform _scrollContent;
        [SerializeField] private RectTransform _contentHolder;
        [SerializeField] private ScrollRect _scroller;
        [SerializeField] private RectTransform _prizeRoom;
        [SerializeField] private Image _divTop;
        [SerializeField] private LayoutElement _contentLayoutElement;

        [SerializeField] private Transform[] _scalableContent;
        [SerializeField] private Transform _codeContent;
        
        private float _artificialOffset;
        private bool _shouldUpdateHeight;

        public void SetArtificialScrollOffset(int amountOfSkipContents)
        {
            // For example, 3 skipped rows with a 200 unit minHeight give 3*200-50 = 550. Zero
            // skipped rows clamp to 0 instead of -50.
            _artificialOffset = Mathf.Max(amountOfSkipContents * _contentLayoutElement.minHeight - BETWEEN_PADDING, 0);
            _scrollContent.anchoredPosition = new Vector2(_scrollContent.anchoredPosition.x, _artificialOffset);
            _shouldUpdateHeight = true;
        }

        IEnumerator Start()
        {
            // Waits until layout has run once so the rect heights read in UpdateHeight are valid.
            yield return new WaitForEndOfFrame();
            _shouldUpdateHeight = true;
        }

        private void Update()
        {
            if (_shouldUpdateHeight)
            {
                UpdateHeight();
                _shouldUpdateHeight = false;
            }
        }

        private void UpdateHeight()
        {
            float maxPOsition = _contentHolder.rect.height - _middle.rect.height;
            // Subtracting the offset treats the artificially scrolled start as scroll zero.
            // Scrolled back to the offset, the header is as tall as the clamp allows.
            float height = Mathf.Clamp(maxPOsition - (_scrollContent.anchoredPosition.y - _artificialOffset), MIN_HEIGHT , MAX_HEIGHT);

            // For example, a height of 707 gives 1-(293/586) = 0.5. That halves the content scale,
            // and the divider alpha is still 0.
            float avarageValue = 1 - ((height - MIN_HEIGHT) / (MAX_HEIGHT - MIN_HEIGHT));
            // The divider stays invisible for the first half of the collapse, then fades in
            // linearly to full at minimum height.
            float lineScale = Mathf.Clamp((avarageValue - 0.5f) / 0.5f, 0, 1);

            _top.sizeDelta = new Vector2(10, height);
            _divTop.color = new Color(1, 1, 1, lineScale);

            // The middle section takes whatever the top leaves, minus the padding, so the two
            // always fill the holder together.
            _middle.sizeDelta = new Vector2(0, _contentHolder.rect.height - _top.rect.height - BETWEEN_PADDING );

            _prizeRoom.anchoredPosition = new Vector3(_prizeRoom.anchoredPosition.x , avarageValue * PRIZE_TOP_OFFSET );

            for (int scaleIndex = 0; scaleIndex < _scalableContent.Length; scaleIndex++)
            {
                _scalableContent[scaleIndex].localScale = Vector3.one * (1 - avarageValue);
            }

            // Shrinks five times faster than the other content, so the code disappears once the
            // collapse factor reaches 0.2.
            _codeContent.localScale = Vector3.one * (1 - Mathf.Min(avarageValue * 5, 1));
        }

        public void OnScollValueChange()
        {
            _shouldUpdateHeight = true;
        }
    }
}
