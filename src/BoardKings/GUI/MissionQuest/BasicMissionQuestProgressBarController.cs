/*
 * Drives a fill bar by moving the horizontal edges of a RectTransform. In normal mode, SetProgress
 * sets the right edge at once. In reverse mode it moves the left edge, either instantly or through
 * the LerpBar coroutine, and reports the fill to subclasses through OnFillPercentageChanged.
 * _prevPrecentage and _tempPrecentage hold the last fill reached, so an interrupted lerp restarts
 * from where it stopped.
 */
namespace BoardKings.GUI.MissionQuest
{
    using System.Collections;
    using UnityEngine;

    public class BasicMissionQuestProgressBarController : MonoBehaviour
    {
        [Header("Fill bar properties")]
        [SerializeField] float _startRightPadding = 0;
        [SerializeField] float _startLeftPadding = 0;
        [SerializeField] protected RectTransform _rectTransform = null;
        [Header("Bar lerp properties")]
        [SerializeField] float _lerpTime = 0;

        private Coroutine _lerpRoutine;
        protected float _prevPrecentage;
        protected float _tempPrecentage;

        public void SetProgress(float precent, bool reverse, bool immediate)
        {
            if (_rectTransform == null)
                _rectTransform = GetComponent<RectTransform>();

            // Stopping a running lerp keeps its last in-between fill as the new starting point, so
            // the next animation doesn't jump back.
            if (_lerpRoutine != null)
            {
                StopCoroutine(_lerpRoutine);
                _prevPrecentage = _tempPrecentage;
            }
            
            // Only reverse mode honours immediate; the normal path always sets the edge at once.
            if (reverse)
            {
				if (immediate)
				{
					SetOffsetMin(_startRightPadding * precent);
					OnFillPercentageChanged(precent);
				}
				else
				{
					_lerpRoutine = StartCoroutine(LerpBar(_rectTransform.offsetMin.x, _startRightPadding * precent, true, precent));
				}
			}
            else
            {
				// With a padding of 100 and precent 0.4, the right offset is -(100 - 40) = -60,
				// and 1.0 gives 0.
				SetOffsetMax(-(_startRightPadding - (_startRightPadding * precent)));
            }
        }

        protected void SetOffsetMax(float xOffset)
        {
            _rectTransform.offsetMax = new Vector2(xOffset, _rectTransform.offsetMax.y);
        }

        protected void SetOffsetMin(float xOffset)
        {
            _rectTransform.offsetMin = new Vector2(xOffset, _rectTransform.offsetMin.y);
        }

        IEnumerator LerpBar(float startPrecent, float endPrecent, bool reverse, float currentPrecent)
        {
            var lerpTime = 0f;
            _tempPrecentage = _prevPrecentage;
            while (lerpTime <= 1f)
            {
                SetOffsetMin(Mathf.Lerp(startPrecent, endPrecent, lerpTime));
                if (reverse)
                {
                    _tempPrecentage = Mathf.Lerp(_prevPrecentage, currentPrecent, lerpTime);
                    OnFillPercentageChanged(_tempPrecentage);
                }
                // _lerpTime is a duration in seconds; with 0.5, each frame adds deltaTime * 2, so
                // the loop ends after about half a second.
                lerpTime += Time.deltaTime / _lerpTime;
				yield return new WaitForEndOfFrame();
            }
            // This is reached only when the lerp finishes on its own. When it is stopped early,
            // SetProgress copies _tempPrecentage instead.
            _prevPrecentage = currentPrecent;
        }

        protected virtual void OnFillPercentageChanged(float percentage)
        {
        }
    }
}
