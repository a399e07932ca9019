/*
 * A single milestone marker on a mission quest track. SetMilestone must run first. It resets the
 * marker to the unreached image, records the tile and final flag, and shifts the marker right in
 * proportion to its tile within the parent's width. OnReach then swaps to the reached image for
 * ordinary milestones, or fires the reach animation trigger for the final one.
 */
using BoardKings.Utils;

namespace BoardKings.GUI.MissionQuest
{
    using UnityEngine;
    using UnityEngine.UI;

    public class BasicMissionQuestMilestone : MonoBehaviour
    {
        [SerializeField] Image _milestoneImage = null;
        [SerializeField] GameObject _reachImage = null;
        [SerializeField] protected Animator _animator = null;

        protected int _milestoneLocation;
        private bool _isFinal;
        /// <summary>
        /// The trigger hash is computed once per instance so SetTrigger avoids a string lookup on
        /// each call.
        /// </summary>
        private readonly int _reachedAnimationHash = Animator.StringToHash("OnReach");

        public bool IsFinal{ get {
            return _isFinal;
        } }

        public int Tile
        {
            get { return _milestoneLocation; }
        }

        public bool IsAchieved { get; set; }

        public virtual void SetMilestone(MilestoneVisualData milestone, int totalTile)
        {
            GameObjectUtils.SafeSetActive(_reachImage, false);
			GameObjectUtils.SafeSetActive(_milestoneImage.gameObject, true);
            _milestoneImage.sprite = milestone.MilestoneImage;
            _isFinal = milestone.IsFinal;
            _milestoneLocation = milestone.TileLocation;
            // The float casts avoid integer division. Tile 5 of 20 in a parent 800 wide with
            // OffsetX 10 moves the marker right by 0.25 * 800 - 10 = 190.
            SetLocation((float) milestone.TileLocation / (float) totalTile, milestone.OffsetX);
            SetNativeSize();
        }

        public virtual void OnReach(bool animate)
        {
            // A non-final milestone switches images whatever animate is. A final milestone keeps
            // its image and only plays the animation when animate is true.
            if(!_isFinal)
            {
                GameObjectUtils.SafeSetActive(_reachImage, true);
                GameObjectUtils.SafeSetActive(_milestoneImage.gameObject, false);
                SetNativeSize();
            }
            else if (animate)
            {
                _animator.SetTrigger(_reachedAnimationHash);
            }
        }

        public void HideMilestone()
        {
			GameObjectUtils.SafeSetActive(_reachImage, false);
			GameObjectUtils.SafeSetActive(_milestoneImage.gameObject, false);
        }

        private void SetNativeSize()
        {
            _milestoneImage.SetNativeSize();
        }

        private void SetLocation(float positionPrecentage, float offsetX)
        {
            var parentRectTransform = transform.parent.GetComponent<RectTransform>().rect;
            // The offset is added to the current local position rather than replacing it, so the
            // result depends on where the instance started.
            transform.localPosition += Vector3.right * ((positionPrecentage * parentRectTransform.width) - offsetX);
        }
    }
}
