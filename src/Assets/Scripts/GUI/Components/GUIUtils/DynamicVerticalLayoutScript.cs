/*
 * Stacks active child RectTransforms top-down with a fixed gap and sizes this RectTransform to fit
 * them. PerformLayout first sets the height from CalculateHeight, then AlignChildren places each
 * child. It runs on enable unless _layoutOnEnable is off, from the context menu, and whenever a
 * DynamicVerticalLayoutElement is toggled.
 */
using UnityEngine;

namespace BoardKings.GUIUtils
{
    public class DynamicVerticalLayout : MonoBehaviour
    {
        public float Spacing;

        [SerializeField]
        private bool _layoutOnEnable = true;
        
        public RectTransform RectTransform
        {
            get { return (RectTransform)transform; }
        }

        private void OnEnable()
        {
            if (_layoutOnEnable)
                PerformLayout();
        }

        [ContextMenu("Perform Layout")]
        public void PerformLayout()
        {
            SetHeight(CalculateHeight());
            AlignChildren();
        }

        private float CalculateHeight()
        {
            float height = 0f;
            int numberOfSubaltes = 0;

            for (int i = 0; i < transform.childCount; i++)
            {
                // Every child must be a RectTransform or this cast throws. sizeDelta.y equals a
                // child's height only when its vertical anchors coincide.
                RectTransform child = (RectTransform)transform.GetChild(i);

                if (child.gameObject.activeSelf)
                {
                    height += child.sizeDelta.y;
                    numberOfSubaltes++;
                }
            }

            // N active children have N-1 gaps, and the clamp makes zero children give height 0.
            // Example: heights 100, 50 and 30 with Spacing 10 give 180 + 20 = 200.
            numberOfSubaltes = Mathf.Max(numberOfSubaltes - 1, 0);

            height += Spacing * numberOfSubaltes;

            return height;
        }

        private void SetHeight(float height)
        {
            Vector2 newSize = RectTransform.sizeDelta;
            newSize.y = height;
            RectTransform.sizeDelta = newSize;
        }

        private void AlignChildren()
        {
            float currentHeight = 0f;
            for (int i = 0; i < transform.childCount; i++)
            {
                RectTransform child = (RectTransform)transform.GetChild(i);

                if (!child.gameObject.activeSelf)
                    continue;

                Vector2 newPosition = child.anchoredPosition;
                // Only y changes. With the example heights, the children sit at y 0, -110 and
                // -170.
                newPosition.y = currentHeight;
                child.anchoredPosition = newPosition;

                currentHeight -= child.sizeDelta.y;

                currentHeight -= Spacing;
            }
        }
    }
}
