/*
 * Stacks the active direct children of this RectTransform along one axis and resizes itself to fit
 * them. PerformLayout first sets the length to the sum of the children's sizes along the axis plus
 * Spacing between neighbours. It then places each child at a running offset that grows positive
 * for Forward or negative for Reverse. Layout runs on enable when _layoutOnEnable is set, from the
 * Inspector context menu, or from BKLayoutGroupElement.
 */
using UnityEngine;

namespace BoardKings.GUIUtils
{
	public class BKLayoutGroup : MonoBehaviour
	{
        public enum AxisType
        {
            Vertical,
            Horizontal
        }

        public enum DirectionType
        {
            Forward,
            Reverse
        }

        public RectTransform RectTransform { get { return transform as RectTransform; } }

        [SerializeField]
        private AxisType _axis = AxisType.Vertical;
        [SerializeField]
        private DirectionType _direction = DirectionType.Reverse;
        public float Spacing = 0.0f;

        [SerializeField]
        private bool _layoutOnEnable = true;

        private void OnEnable()
        {
            if (_layoutOnEnable)
                PerformLayout();
        }

        [ContextMenu("Perform Layout")]
        public void PerformLayout()
        {
            SetLength(CalculateLength());
            AlignChildren();
        }

        /// <summary>
        /// Every child must be a RectTransform. Only activeSelf is checked; n active children get n
        /// - 1 gaps, and no active children give a length of 0.
        /// </summary>
        private float CalculateLength()
        {
            var length = 0.0f;
            var count = 0;
            for(int i = 0; i < transform.childCount; i++)
            {
                RectTransform child = (transform.GetChild(i) as RectTransform);
                if (child.gameObject.activeSelf)
                {
                    length += (_axis == AxisType.Vertical)?child.sizeDelta.y:child.sizeDelta.x;
                    count++;
                }
            }
            count = Mathf.Max(count - 1, 0);
            length += Spacing * count;
            return length;
        }

        private void SetLength(float length)
        {
            var size = RectTransform.sizeDelta;
            if (_axis == AxisType.Vertical)
                size.y = length;
            else
                size.x = length;
            RectTransform.sizeDelta = size;
        }

        /// <summary>
        /// Only the coordinate on the layout axis changes. With heights 50, 30 and 20, Spacing 10
        /// and Reverse, the children sit at 0, -60 and -100, and the length is 120.
        /// </summary>
        private void AlignChildren()
        {
            var position = 0.0f;
            for(int i = 0; i < transform.childCount; i++)
            {
                RectTransform child = (transform.GetChild(i) as RectTransform);
                if (!child.gameObject.activeSelf)
                    continue;

                var anchoredPosition = child.anchoredPosition;
                if (_axis == AxisType.Vertical)
                    anchoredPosition.y = position;
                else
                    anchoredPosition.x = position;
                child.anchoredPosition = anchoredPosition;

                var hight = (_axis == AxisType.Vertical)?child.sizeDelta.y:child.sizeDelta.x;

                position += (_direction == DirectionType.Forward)?hight:-hight;
                position += (_direction == DirectionType.Forward)?Spacing:-Spacing;
            }
        }
	}
}
