/*
 * A world-anchored bubble that shows an enemy's progression bar and counter, an intro/info slide
 * pair and an optional countdown. Init stores the data and anchor, resets the view through
 * CleanUp, places it, then starts a coroutine that re-places it every frame while the anchor
 * exists. The timer methods switch an animator flag and which labels are visible. SetTimerTime
 * writes to the inner or the outer label depending on whether the bubble is open. An interactable
 * flag gates opening, and turning it off closes an open bubble.
 */
using System;
using System.Collections;
using DG.Tweening;
using BoardKings.Quests;
using BoardKings.Utils;
using UnityEngine;
using UnityEngine.UI;
using ColorUtility = UnityEngine.ColorUtility;

namespace BoardKings.LayoutGame
{
    public class LayoutGameBubble : BaseQuestView
    {
        private const string COUNTER_FORMAT = "{0} / {1}";
        private static readonly int HasTimerHash = Animator.StringToHash("hasTimer");

        [SerializeField] private Image _line;
        [SerializeField] private Text _counterLabel;
        [SerializeField] private Text _timerLabel;
        [SerializeField] private Text _innerTimerLabel;
        [SerializeField] private Text _introLable;
        [SerializeField] private Text _refreshLabel;
        [SerializeField] private Text _refreshDoneLabel;
        [SerializeField] private GameObject _introSlide;
        [SerializeField] private GameObject _infoSlide;
        private bool _isReversed;

        private bool _isInteractable;

        private global::MiniGames.MiniGameEnemyData _data;
        private Transform _uiPoint;

        public void Init(Transform uiPoint, global::MiniGames.MiniGameEnemyData data, RectTransform canvasRectTransform,
            Color progressColor, bool firstTime)
        {
            _data = data;
            _uiPoint = uiPoint;
            _isReversed = data.ProgressionData.StartValue > data.ProgressionData.TargetValue;
            _isInteractable = true;

            // CleanUp reads _data, so it must come after the assignment above. It hides the timer,
            // tries to close the bubble and redraws the bar.
            CleanUp();

            SetActive(true);

            // Color.clear means keep the line's existing color.
            if (progressColor != Color.clear)
                _line.color = progressColor;

            ApplyAttachmentPosition(_uiPoint.position);
            SyncQuestCanvasPosition();

            // On a first visit the intro slide is shown; otherwise the info slide is shown.
            if (firstTime)
                PressedHelp();
            else
                PressedIntro();

            // Ends on its own once _uiPoint becomes null, which includes a destroyed Transform
            // under Unity's null comparison.
            StartCoroutine(UpdateQuestLocation());
        }

        public override Vector3 QuestWorldPosition =>
            _uiPoint == null ? Vector3.zero : _uiPoint.position;

        public void SetData(global::MiniGames.MiniGameDataValues values)
        {
            _introLable.text = values.IntroText;
            _refreshLabel.text = values.RefreshText;
            _refreshDoneLabel.text = values.RefreshedText;

            // A size of zero or less keeps the label's current font size.
            if (values.RefreshTextSize > 0)
            {
                _refreshLabel.fontSize = values.RefreshTextSize;
            }

            if (values.RefreshedTextSize > 0)
            {
                _refreshDoneLabel.fontSize = values.RefreshedTextSize;
            }
        }

        private IEnumerator UpdateQuestLocation()
        {
            while (_uiPoint != null)
            {
                ApplyAttachmentPosition(QuestWorldPosition);
                SyncQuestCanvasPosition();
                yield return null;
            }
        }

        public void PressedIntro()
        {
            _introSlide.SetActive(false);
            _infoSlide.SetActive(true);
        }

        public void PressedHelp()
        {
            _introSlide.SetActive(true);
            _infoSlide.SetActive(false);
        }

        public void SetTimer(int secondsLeft)
        {
            _questAnimator.SetBool(HasTimerHash, true);

            SetTimerTime(secondsLeft);

            _innerTimerLabel.gameObject.SafeSetActive(true);
            _refreshLabel.gameObject.SafeSetActive(true);
            _refreshDoneLabel.gameObject.SafeSetActive(false);
        }

        public void SetTimerTime(int secondsLeft)
        {
            TimeSpan time = TimeSpan.FromSeconds(secondsLeft);
            string text = time.ToTimerDisplayFormat();

            // An open bubble shows the time in the inner label, and a closed one in the outer
            // label.
            if (IsOpen)
                _innerTimerLabel.text = text;
            else
                _timerLabel.text = text;
        }

        public void ResetTimer()
        {
            _questAnimator.SetBool(HasTimerHash, false);

            _innerTimerLabel.gameObject.SafeSetActive(false);
            _refreshLabel.gameObject.SafeSetActive(false);
            _refreshDoneLabel.gameObject.SafeSetActive(true);
        }

        public void CleanUp()
        {
            ResetTimer();
            SafeSetOpenState(false);
            SetValue(_data.ProgressionData);
        }

        public void SetInterectable(bool isInterectable)
        {
            _isInteractable = isInterectable;

            // Closes only when the bubble is currently open and interaction is being turned off.
            if (IsOpen && !isInterectable)
            {
                CloseBubble();
            }
        }

        public override void CloseBubble()
        {
            base.CloseBubble();

            MoveToBack();
        }

        public void SetValue(global::MiniGames.MiniGameReachProgression progression)
        {
            // Example: start 10, target 0, current 4 gives total -10 and current -6, so normalized
            // is 0.6. With IsReverse set, the fill becomes 0.4 and the counter reads "4 / 10",
            // because the denominator is the larger of start and target.
            int totalValue = progression.TargetValue - progression.StartValue;
            int currValue = progression.CurrValue - progression.StartValue;

            float normalized = (float) currValue / (float) totalValue;

            _line.fillAmount = progression.IsReverse ? 1f - normalized : normalized;

            _counterLabel.text = string.Format(COUNTER_FORMAT, progression.CurrValue,
                Mathf.Max(progression.StartValue, progression.TargetValue));
        }

        public void SafeSetOpenState(bool state)
        {
            if (state == IsOpen)
                return;

            OpenBubble();
        }

        public override void OpenBubble()
        {
            // Open requests are ignored while the bubble is not interactable, including those
            // routed through SafeSetOpenState.
            if (!_isInteractable)
            {
                return;
            }

            // Opening from the closed state always switches to the info slide.
            if (!IsOpen)
            {
                PressedIntro();
            }

            base.OpenBubble();
        }

        public void SetActive(bool isActive)
        {
            gameObject.SetActive(isActive);
        }

        /// <summary>
        /// The empty override keeps the base class's OnEnable logic from running for this view.
        /// </summary>
        protected override void OnEnable()
        {
        }
    }
}
