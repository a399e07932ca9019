/*
 * Interactive milestone that adds a tile label, canvas sort order and a click popup animation to
 * the basic milestone. A click toggles between the clicked animation and idle. Each open schedules
 * an automatic return to idle through a delayed dispatcher, and its token marks that the popup is
 * open. Reaching the milestone turns off raycasting so it stops taking clicks, and moves non-final
 * milestones to the reached sorting layer.
 */
namespace BoardKings.GUI.MissionQuest
{
    using BoardKings.Utils;
    using BoardKings.Utils.DelayDispatch;
    using MideRel.Extensions;
    using UnityEngine;
    using UnityEngine.UI;

    public class MissionQuestMilestone : BasicMissionQuestMilestone
    {
        private const string TILE_LOCATION_TEXT_PREFIX_FORMAT = "TILE {0}";
        
        [SerializeField] Text _tileLocationText = null;
        [SerializeField] float _timeToReturnToIdle = 0;
        [SerializeField] Image[] _tilePopupImages = null;
        
        [Header("Canvas Properties")]
        [SerializeField] Canvas _canvas = null;
        [SerializeField] int _startLayer = 0;
        [SerializeField] int _reachedLayer = 0;

        /// <summary>
        /// The token is non-empty while a return to idle is scheduled. It starts as null and
        /// becomes empty after a cancel or after the callback runs; both mean no popup is open.
        /// </summary>
        private string _delayedToken = null;

        private readonly int _clickedAnimationHash = Animator.StringToHash("OnClick");
        private readonly int _toIdleAnimationHash = Animator.StringToHash("ToIdle");
        private readonly int _toIdleFastAnimationHash = Animator.StringToHash("ToIdleFast");

        private readonly IDelayedDispatcher _delayedDispatcher = new DelayedDispatcher();

        private GraphicRaycaster _graphicRaycaster = null;

        public override void SetMilestone(MilestoneVisualData milestone, int totalTile)
        {
            base.SetMilestone(milestone, totalTile);
            // TileLocation is shown one-based, so 4 displays as TILE 5.
            _tileLocationText.text = string.Format(TILE_LOCATION_TEXT_PREFIX_FORMAT, _milestoneLocation + 1);

            _canvas.overrideSorting = true;
            _canvas.sortingOrder = _startLayer;

            // The raycaster is fetched here, so OnReach depends on SetMilestone having run first.
            _graphicRaycaster = GetComponent<GraphicRaycaster>();

        }

        public void OnClick()
        {
            // A second click while the popup is open cancels the scheduled return and goes idle at
            // once.
            if (!_delayedToken.IsNullOrEmpty())
            {
                _delayedDispatcher.Cancel(_delayedToken, false);
                _animator.SetTrigger(_toIdleAnimationHash);
                _delayedToken = string.Empty;
            }
            else
            {
                _animator.SetTrigger(_clickedAnimationHash);
                // The callback clears the token itself, so the next click opens the popup again.
                _delayedToken = _delayedDispatcher.Dispatch(() =>
                {
                    _animator.SetTrigger(_toIdleAnimationHash);
                    _delayedToken = string.Empty;
                }, _timeToReturnToIdle);
            }
        }

        public override void OnReach(bool animate)
        {
            _graphicRaycaster.enabled = false;
            if(!IsFinal)
            {
                _canvas.sortingOrder = _reachedLayer;
            }
            base.OnReach(animate);
        }

        public void SetTilePopupColor(Color color)
        {
            foreach(var image in _tilePopupImages)
            {
                image.color = color;
            }
        }

        /// <summary>
        /// The fast idle trigger fires even when no popup is open.
        /// </summary>
        public void HideToolTip()
        {
            if (!_delayedToken.IsNullOrEmpty())
            {
                _delayedDispatcher.Cancel(_delayedToken, false);
                _delayedToken = string.Empty;
            }
            _animator.SetTrigger(_toIdleFastAnimationHash);
        }
    }
}
