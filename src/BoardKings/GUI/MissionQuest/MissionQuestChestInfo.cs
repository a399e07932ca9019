/*
 * Pops a reward bubble in from zero scale, shifts it back inside a fixed horizontal band, then
 * shrinks it away after an idle delay. Show runs the SafeShow coroutine, which fills the panel,
 * waits for layout, offsets the bubble and starts the pop-in. When the pop-in completes, it calls
 * Hide itself. Show and Hide each kill the other's tween before scaling.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.MissionQuest
{
    public class MissionQuestChestInfo : MonoBehaviour
    {
        /// <summary>
        /// Seconds the bubble stays fully shown before the automatic hide begins.
        /// </summary>
        [SerializeField] float _timeToReturnToIdle = 0;

        [SerializeField] MissionQuestRewardPanelController _missionQuestRewardPanelController = null;
        [SerializeField] Image _titleImage = null;
        [SerializeField] RectTransform _bubble = null;
        Tweener _showTweener;
        Tweener _hideTweener;
        /// <summary>
        /// True only from the end of the pop-in until the end of the hide tween.
        /// </summary>
        bool _shown = false;
        /// <summary>
        /// Half-width, in anchored units, of the band the panel must stay inside.
        /// </summary>
        const float _bound = 500;
        float _showTime = 0.35f;
        float _hideTime = 0.25f;

        public void SetStickerPackStyleSprite(StickerPackBadgeVisualData stickerPackData)
        {
            _missionQuestRewardPanelController.SetStickerPackStyle(stickerPackData);
        }

        public void SetTitleImage(Sprite sprite)
        {
            _titleImage.sprite = sprite;
            _titleImage.gameObject.SetActive(sprite != null);
            _titleImage.SetNativeSize();
        }

        public IEnumerator SafeShow(RewardPanelVisualData rewardPanelVisualData)
        {
            _missionQuestRewardPanelController.SetReward(rewardPanelVisualData, Color.gray);

            // Zero scale keeps the panel invisible while its new content is laid out.
            transform.localScale = Vector3.zero;
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame(); // Layoyt rebuilds are being done in LateUpdate, so we need to wait till the next frame

            float positionX = transform.GetComponent<RectTransform>().anchoredPosition.x;

            var rectTr = _missionQuestRewardPanelController.GetComponent<RectTransform>();
            float halfWidth = rectTr.sizeDelta.x * 0.5f;
            // Example: positionX 400 with halfWidth 200 reaches 600, past 500, so overflow is 100
            // and the bubble moves to x = -100 times the panel's scale; at -400 the overflow is
            // -100 and it moves right instead.
            if (positionX - halfWidth < -_bound)
            {
                var overflow = positionX - halfWidth + _bound;
                _bubble.anchoredPosition = new Vector2(-overflow * rectTr.localScale.x, _bubble.anchoredPosition.y);
            }
            else if (positionX + halfWidth > _bound)
            {
                var overflow = positionX + halfWidth - _bound;
                _bubble.anchoredPosition = new Vector2(-overflow * rectTr.localScale.x, _bubble.anchoredPosition.y);
            }
            else
            {
                // Clears any offset left from an earlier reward.
                _bubble.anchoredPosition = new Vector2(0, _bubble.anchoredPosition.y);
            }

            // A pending or running hide would shrink the bubble during the pop-in.
            if (_hideTweener != null)
            {
                _hideTweener.Kill();
                _hideTweener = null;
            }

            if (_showTweener == null)
            {
                _showTweener = transform.DOScale(Vector3.one, _showTime)
                    .SetEase(Ease.OutBack)
                    .OnComplete(() =>
                    {
                        Hide(_timeToReturnToIdle);
                        _showTweener = null;
                        _shown = true;
                    });
            }
        }

        /// <summary>
        /// Because _shown stays false during the pop-in, a Switch then calls Show again rather than
        /// hiding.
        /// </summary>
        public void Switch(RewardPanelVisualData rewardPanelVisualData)
        {
            if (rewardPanelVisualData == null)
            {
                Hide(0);
            }
            else if (!_shown)
            {
                Show(rewardPanelVisualData);
            }
            else
            {
                Hide(0);
            }
        }

        public void Show(RewardPanelVisualData rewardPanelVisualData)
        {
            StartCoroutine(SafeShow(rewardPanelVisualData));
        }

        public void Hide(float delay)
        {
            if (_showTweener != null)
            {
                _showTweener.Kill();
                _showTweener = null;
            }

            // A running hide is left to finish; a missing or not yet initialized one is replaced,
            // so the new delay takes effect.
            if (_hideTweener == null || !_hideTweener.IsInitialized())
            {
                _hideTweener?.Kill();
                _hideTweener = transform.DOScale(Vector3.zero, _hideTime)
                    .SetDelay(delay)
                    .SetEase(Ease.InSine)
                    .OnComplete(() =>
                    {
                        _hideTweener = null;
                        _shown = false;
                    });
            }
        }
        
        private void OnDisable()
        {
            // Ensures the bubble starts hidden when re-enabled.
            transform.localScale = Vector3.zero;
        }
    }

}
