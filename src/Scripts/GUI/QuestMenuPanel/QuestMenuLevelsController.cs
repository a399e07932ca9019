/*
 * Lays out a horizontal row of level marks in a scroll view and reuses the mark instances between
 * calls. Each index has one pooled mark in _marks, and a mark is instantiated only when no mark
 * exists yet for that index. The first mark sits at _firstMarkOffset and gets the current-level
 * color. The second is centred in the scroll view, and each later one sits one gap to the right of
 * the previous one; the gap is measured from the first two marks. SetLevelMarks hides every old
 * mark first. SetEmptyMarks does not, so pooled marks past numberOfMarks stay as they were.
 */
using System.Collections.Generic;
using BoardKings.Progression.Data;
using BoardKings.Utils;
using UnityEngine;

namespace BoardKings.GUI.QuestMenuPanel
{
    public class QuestMenuLevelsController : MonoBehaviour
    {
        [SerializeField] private Transform _levelMarksContainer;
        [SerializeField] private QuestMenuLevelMark _levelMarkPrefab;
        [SerializeField] private Vector2 _firstMarkOffset;
        [SerializeField] private RectTransform _scrollView;
        [SerializeField] private RectTransform _slider;

        /// <summary>
        /// Position in the list equals level slot index. The list is never shrunk, and unused marks
        /// are only deactivated.
        /// </summary>
        private List<QuestMenuLevelMark> _marks = new List<QuestMenuLevelMark>();
        /// <summary>
        /// Measured when index 1 is placed and read for index 2 onward, so marks must be created in
        /// ascending index order, as both loops do.
        /// </summary>
        private float _gapBetweenMarks;

        public void SetLevelMarks(List<ProgressBarLevel> progressBarLevels, Color currentLevelColor, Color defaultColor)
        {
            HidePreviousMarks();

            QuestMenuLevelMark previousLevelMark = null;

            for (int i = 0; i < progressBarLevels.Count; i++)
            {
                var progressBarLevel = progressBarLevels[i];
                // The first entry is the current level and shows no score.
                bool showScore = (i != 0);
                CreateMarkByIndex(currentLevelColor, defaultColor, i, previousLevelMark, progressBarLevel, showScore);

                // The mark now exists at index i, because index i was either reused or just
                // appended to a list holding exactly i marks.
                previousLevelMark = _marks[i];
            }
        }

        public void SetEmptyMarks(int startingLevel, int numberOfMarks, Color currentLevelColor, Color defaultColor)
        {
            QuestMenuLevelMark previousLevelMark = null;

            for (int i = 0; i < numberOfMarks; i++)
            {
                // Placeholder levels numbered upward from startingLevel, with scores hidden.
                CreateMarkByIndex(currentLevelColor, defaultColor, i, previousLevelMark, new ProgressBarLevel { Level = startingLevel + i }, false);
                previousLevelMark = _marks[i];
            }
        }

        private void CreateMarkByIndex(Color currentLevelColor, Color defaultColor, int index, QuestMenuLevelMark previousLevelMark, ProgressBarLevel levelData, bool showScore)
        {
            Vector3 offset = GetLevelMarkOffset(index, previousLevelMark);

            Color colorToUse = index == 0 ? currentLevelColor : defaultColor;

            // Either change the data of an existing mark or create it
            if (_marks.Count >= index + 1)
            {
                SetLevelMarkData(levelData, offset, showScore, colorToUse, _marks[index]);
            }
            else
            {
                _marks.Add(CreateMark(levelData, offset, showScore, colorToUse));
            }

            if (index == 1)
            {
                UpdateGapBetweenMarks();
            }
        }

        public QuestMenuLevelMark GetLevelMark(int index)
        {
            if (_marks == null)
            {
                return null;
            }

            // This can return a mark that a later, shorter SetLevelMarks call hid but did not
            // remove.
            return _marks[index];
        }

        private void HidePreviousMarks()
        {
            // Disable all the marks
            for (int i = 0; i < _marks.Count; i++)
            {
                GameObjectUtils.SafeSetActive(_marks[i].gameObject, false);
            }
        }

        private Vector3 GetLevelMarkOffset(int levelIndex, QuestMenuLevelMark previousLevelMark)
        {
            Vector3 offset;

            if (levelIndex == 0)
            {
                // Do nothing, offset is the first mark offset
                offset = _firstMarkOffset;
            }
            else if(levelIndex == 1)
            {
                // Second level should be in head (in the middle of the screen)
                offset = new Vector3(_scrollView.rect.width / 2 - _slider.offsetMin.x, _firstMarkOffset.y);
            }
            else
            {
                // Pace levels by the gap between the first and second
                offset = new Vector3(previousLevelMark.MarkRectTransform.anchoredPosition.x + _gapBetweenMarks, _firstMarkOffset.y);
            }

            return offset;
        }

        private QuestMenuLevelMark CreateMark(ProgressBarLevel progressBarLevel, Vector3 offset, bool showScore, Color markColor)
        {
            var mark = Instantiate(_levelMarkPrefab, _levelMarksContainer) as QuestMenuLevelMark;
            SetLevelMarkData(progressBarLevel, offset, showScore, markColor, mark);

            return mark;
        }

        private void SetLevelMarkData(ProgressBarLevel progressBarLevel, Vector3 offset, bool showScore, Color markColor, QuestMenuLevelMark mark)
        {
            GameObjectUtils.SafeSetActive(mark.gameObject, true);
            // Position and scale are reset first, so reused and new marks start from the same
            // transform. anchoredPosition is set afterward so this reset does not overwrite it.
            mark.transform.localPosition = Vector3.zero;
            mark.transform.localScale = Vector3.one;
            mark.MarkRectTransform.anchoredPosition = offset;
            mark.InitalizeMark(progressBarLevel, showScore, markColor);
        }

        private void UpdateGapBetweenMarks()
        {
            if (_marks.Count > 1 && _marks[0] != null && _marks[1] != null)
            {
                // The gap is the x distance between the first two marks, taken right after the
                // second is positioned.
                _gapBetweenMarks = _marks[1].MarkRectTransform.anchoredPosition.x - _marks[0].MarkRectTransform.anchoredPosition.x;
            }
        }
    }
}
