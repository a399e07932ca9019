/*
 * Describes a highlight request: the objects to highlight, wrapped as HighlightedObject entries,
 * plus sorting, fade-in and callback options. One constructor takes a list of objects and the
 * other takes a single object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BoardKings.GUI
{
    public class SortingOrderContext
    {
        public List<HighlightedObject> ObjectsToHighlight;

        /// <summary>
        /// Defaults: enabled, no sorting override, order 0, fade-in of 0 s and no callback.
        /// </summary>
        public SortingOrderContext(List<GameObject> objectsToHighlight, bool enabled = true, bool overrideSorting = false, int sortingOrder = 0, float fadeInTime = 0, Action onHighlight = null) {
            CreateList(objectsToHighlight);
            SetParams(enabled, overrideSorting, sortingOrder, fadeInTime, onHighlight);
        }

        /// <summary>
        /// With the default null argument the list holds one entry whose Object is null; it is not
        /// an empty list.
        /// </summary>
        public SortingOrderContext(GameObject objectToHighlight = null, bool enabled = true, bool overrideSorting = false, int sortingOrder = 0, float fadeInTime = 0, Action onHighlight = null) {
            CreateList(new List<GameObject> { objectToHighlight });
            SetParams(enabled, overrideSorting, sortingOrder, fadeInTime, onHighlight);
        }

        public bool Enabled { get; set; }
        public bool OverrideSorting { get; set; }
        public int SortingOrder { get; set; }
        public float FadeInTime { get; set; }
        public Action OnHighlightAction { get; set; }

        private void CreateList(List<GameObject> allObjects) {
            ObjectsToHighlight = new List<HighlightedObject>();
            // Each GameObject gets a new wrapper whose Canvas and Raycaster stay empty until the
            // view fills them.
            foreach (GameObject obj in allObjects) {
                ObjectsToHighlight.Add(new HighlightedObject { Object = obj });
            }
        }

        private void SetParams(bool enabled, bool overrideSorting, int sortingOrder, float fadeInTime, Action onHighlight) {
            Enabled = enabled;
            OverrideSorting = overrideSorting;
            SortingOrder = sortingOrder;
            FadeInTime = fadeInTime;
            OnHighlightAction = onHighlight;
        }
    }
}
