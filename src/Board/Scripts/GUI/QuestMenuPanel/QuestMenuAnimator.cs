/*
 * Plays the staggered appear animation of the quest menu. InitializeQuestItems stores the items,
 * resets the divider animator and triggers Hide on each item. AnimateItems then runs a coroutine
 * that waits, starts the divider's delayed Appear in parallel and triggers Appear on each item in
 * turn. InitializeQuestItems must run first, since it is the only place the item list is set.
 * Reset recentres the item holder horizontally on the center anchor.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BoardKings.GUI.QuestMenuPanel
{
    public class QuestMenuAnimator : MonoBehaviour
    {
        //appear animation
        [SerializeField]
        private float _itemAnimationStartDelay;
        [SerializeField]
        private float _itemAnimationDivDelay;
        [SerializeField]
        private float _itemAnimationInterval;
        [SerializeField]
        private Animator _divAnimator;

        //dependancy showdown animation:
        [SerializeField]
        private float _dependancyShowdownDuration;
        [SerializeField]
        private float _dependancyShowdownStartDelay;
        [SerializeField]
        private float _dependancyShowdownLevelOffset; //relation to the container width
        [SerializeField]
        private AnimationCurve _dependancyShowdownCurve;
        [SerializeField]
        private RectTransform _questItemHolder;
        [SerializeField]
        private RectTransform _centerAnchor;
        [SerializeField]
        private RectTransform _rightAnchor;
        [SerializeField]
        private RectTransform _leftAnchor;

        private float _leftShowdownEdge;
        private float _middleShowdownEdge;
        private float _rightShowdownEdge;
        
        private List<QuestMenuRegularItem> _items;

        /// <summary>
        /// Trigger names are hashed once and shared, avoiding a string lookup on every SetTrigger
        /// call.
        /// </summary>
        private static readonly int HideHash = Animator.StringToHash("Hide");
        private static readonly int AppearHash = Animator.StringToHash("Appear");

        /// <summary>
        /// Anchor distance scaled by one plus the level offset: anchors at x 100 and 500 with
        /// offset 0.25 give 400 + 100 = 500.
        /// </summary>
        private float Width
        {
            get
            {
                return _rightAnchor.position.x - _leftAnchor.position.x + 
                       ((_rightAnchor.position.x - _leftAnchor.position.x) * _dependancyShowdownLevelOffset);
            }
        }

        public void Reset()
        {
            // Only x moves; y and z keep the holder's current values.
            _questItemHolder.position = new Vector3(_centerAnchor.position.x, _questItemHolder.position.y, _questItemHolder.position.z);
        }

        // Appear animation:
        public void InitializeQuestItems(List<QuestMenuRegularItem> items)
        {
            _items = items;
            // Rebind returns the divider animator to its default state before the items are hidden
            // again.
            _divAnimator.Rebind();
            for (int i = 0; i < items.Count; i++)
            {
                items[i].ItemAnimator.SetTrigger(HideHash);
            }
        }

        public void HideDiv()
        {
            _divAnimator.SetTrigger(HideHash);
        }

        public void AnimateItems()
        {
            StartCoroutine(AnimateItemsRoutine());
        }

        //Appear animation:
        private IEnumerator AnimateItemsRoutine()
        {
            // With no items, neither the items nor the divider animate.
            if (_items.Count == 0)
                yield break;
            yield return new WaitForSeconds(_itemAnimationStartDelay);
            // The divider runs in its own coroutine, so its delay counts from here and overlaps
            // the item loop; with start delay 0.2 and interval 0.1, three items appear at 0.2, 0.3
            // and 0.4 seconds.
            StartCoroutine(AnimateDivRoutine());
            for(int i = 0; i < _items.Count; i++)
            {
                _items[i].ItemAnimator.SetTrigger(AppearHash);
                yield return new WaitForSeconds(_itemAnimationInterval);
            }
        }

        private IEnumerator AnimateDivRoutine()
        {
            yield return new WaitForSeconds(_itemAnimationDivDelay);
            _divAnimator.SetTrigger(AppearHash);
        }
    }
}
